/*
 * Plays a clip through the SoundManager and remembers playback per scene. When disabled, it saves
 * how far through the clip it is, and optionally the remaining delay, in Profile under keys built
 * from the GameObject name and scoped by scene name. PlayMe reads these values back on the next
 * play. Start takes any existing AudioSource and plays if playWhenStart is true.
 */
using UnityEngine;
using Adv;
using PRIRATIX;

namespace PRIRATIX
{
public class SoundComponent : MonoBehaviour
{
    public AudioClip sound;
    public float volume = 1f;
    public bool looped;
    public float delay;
    public bool playWhenStart = true;

    [Tooltip("Запоминать позицию при выходе из локации и продолжать с нее же при возврате")]
    public bool RememberPosition;

    [Tooltip("Стартавать со случайной позиции каждый раз")]
    public bool RandomPosition;

    [Tooltip("Запоминать зедержку звука")]
    public bool RememberDelay;

    /// <summary>
    /// DateTime ticks at the moment a delayed play began; used in OnDisable to work out how much of
    /// the delay has passed.
    /// </summary>
    long mStartTime;

    AudioSource source;

    /// <summary>
    /// Null means not looked up yet, so the scene name is fetched once and cached.
    /// </summary>
    string _SceneName;
    protected string SceneName
    {
        get
        {
            if (_SceneName == null)
            {
                _SceneName = SceneManager.GetSceneName(transform);
            }
            return _SceneName;
        }
    }

    void Start()
    {
        source = GetComponent<AudioSource>();

        if (playWhenStart)
        {
            PlayMe();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayMe()
    {
        // A fraction of the clip length from 0 to 1; -1 means no start position.
        float pos = -1;
        if (RememberPosition)
        {
            pos = Profile.LoadLocalVar<float>("BGRSoundPos_" + name, SceneName);
        }
        // Assigned after the remembered value, so a random position replaces a remembered one.
        if (RandomPosition)
        {
            pos = Random.Range(0f, 1f);
        }

        if (RememberPosition && RandomPosition)
        {
            Debug.LogError("RandomPosition & RememberPosition - не могут отдновременно быть true. RememberPosition = true - игнорируется");
        }


        if (source == null)
        {
            source = base.gameObject.AddComponent<AudioSource>();
        }

        source.clip = sound;
        // Only positive fractions move the start. For example, 0.25 on an 8-second clip starts
        // playback at 2 seconds.
        if (pos > 0)
        {
            source.time = pos * source.clip.length;
        }

        // The saved remaining delay replaces the field. Once a saved 0 is loaded, delay > 0 is
        // false for the rest of this object's life, so no further delay is saved.
        if (RememberDelay && delay > 0 && Profile.IsLocalVarExist("BGRDelayPos_" + name, SceneName))
        {
            delay = Profile.LoadLocalVar<float>("BGRDelayPos_" + name, SceneName);
        }

        SingletonMB<SoundManager>.Instance.PlaySound(source, delay, looped, volume);
        if (RememberDelay && delay > 0)
        {
            mStartTime = System.DateTime.Now.Ticks;
        }
    }

    void OnDisable()
    {
        if (source != null)
        {
            if (source.clip != null)
            {
                if (RememberDelay && delay > 0)
                {
                    long diffTicks = System.DateTime.Now.Ticks - mStartTime;
                    // DateTime has 10,000,000 ticks per second, and integer division drops the
                    // fraction. For example, delay 5 with the object disabled after 3.7 seconds
                    // gives 3 elapsed and saves 2.
                    long deltaSeconds = diffTicks / 10000000;


                    float newdelay;
                    if (deltaSeconds > delay)
                    {
                        newdelay = 0;
                    }
                    else
                    {
                        newdelay = delay - deltaSeconds;
                    }

                    Profile.SaveLocalVar<float>("BGRDelayPos_" + name, newdelay, SceneName);
                }

                // The position fraction is saved whenever a clip is set, even when
                // RememberPosition is false.
                Profile.SaveLocalVar<float>("BGRSoundPos_" + name, source.time / source.clip.length, SceneName);
            }
        }
    }
}

}
