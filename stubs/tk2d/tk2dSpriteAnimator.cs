// Stand-in for 2D Toolkit's sprite animation (Unity plug-in, not in the repo): clips with frames and a
// frame rate, and an animator that remembers the clip it plays; shows nothing, so frames are not tracked.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // Passed as overrideFps to keep the clip's own frame rate.
    public static float DefaultFps { get { return 0f; } }

    public tk2dSpriteAnimation Library;
    public int DefaultClipId;
    public bool playAutomatically;

    tk2dSpriteAnimationClip currentClip;

    public tk2dSpriteAnimationClip DefaultClip
    {
        get
        {
            if (Library == null || Library.clips == null || DefaultClipId < 0 || DefaultClipId >= Library.clips.Length) return null;
            return Library.clips[DefaultClipId];
        }
    }

    public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

    void Start()
    {
        if (playAutomatically) Play();
    }

    public void Play()
    {
        Play(currentClip ?? DefaultClip, 0f, DefaultFps);
    }

    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        if (clip == null) return;
        currentClip = clip;
    }

    public void PlayFromFrame(int frame)
    {
        tk2dSpriteAnimationClip clip = currentClip ?? DefaultClip;
        if (clip == null) return;
        Play(clip, clip.fps > 0f ? frame / clip.fps : 0f, DefaultFps);
    }

    // Nothing is drawn, so there is no frame to reset; the clip stays current.
    public void StopAndResetFrame() { }
}
