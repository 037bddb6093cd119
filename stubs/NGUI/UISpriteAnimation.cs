// Stand-in for NGUI's UISpriteAnimation (Unity plug-in, not in the repo): steps the UISprite on the same object
// through the atlas sprites whose names start with its prefix, framesPerSecond frames a second (unscaled time).
// The atlas is not modelled: its sprite names are listed in atlasSpriteNames.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    // Stand-in for the sprite list of the sprite's atlas.
    public List<string> atlasSpriteNames = new List<string>();

    [SerializeField] protected int mFPS = 30;
    [SerializeField] protected string mPrefix = "";
    [SerializeField] protected bool mLoop = true;
    [SerializeField] protected bool mSnap = true;

    protected UISprite mSprite;
    protected float mDelta;
    protected int mIndex;
    protected bool mActive = true;
    protected List<string> mSpriteNames = new List<string>();

    public int frames { get { return mSpriteNames.Count; } }

    public int framesPerSecond
    {
        get { return mFPS; }
        set { mFPS = value; }
    }

    public bool loop
    {
        get { return mLoop; }
        set { mLoop = value; }
    }

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        if (!mActive || mSpriteNames.Count <= 1 || mFPS <= 0) return;
        mDelta += RealTime.deltaTime;
        float rate = 1f / mFPS;
        while (rate < mDelta)
        {
            mDelta -= rate;
            if (++mIndex >= mSpriteNames.Count)
            {
                mIndex = 0;
                mActive = mLoop;
            }
            if (!mActive) break;
            ShowFrame();
        }
    }

    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite == null || atlasSpriteNames == null) return;
        foreach (string n in atlasSpriteNames)
            if (!string.IsNullOrEmpty(n) && (string.IsNullOrEmpty(mPrefix) || n.StartsWith(mPrefix))) mSpriteNames.Add(n);
        mSpriteNames.Sort(System.StringComparer.Ordinal);
    }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        if (mSprite != null && mSpriteNames.Count > 0) ShowFrame();
    }

    void ShowFrame()
    {
        mSprite.spriteName = mSpriteNames[mIndex];
        if (mSnap) mSprite.MakePixelPerfect();
    }
}
