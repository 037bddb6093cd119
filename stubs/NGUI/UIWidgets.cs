// Stand-in for NGUI's rect/widget classes (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel, UIRoot, UIAnchor,
// UIScrollView; Unity plug-in, not in the repo): they keep the colour, alpha, depth, text and sprite the game sets
// and read back; nothing is drawn or laid out.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public bool isAnchored
    {
        get
        {
            return (leftAnchor != null && leftAnchor.target) || (rightAnchor != null && rightAnchor.target) ||
                   (bottomAnchor != null && bottomAnchor.target) || (topAnchor != null && topAnchor.target);
        }
    }

    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>
    /// Does nothing in this stub, unlike NGUI, where it snaps the widget's position and size to
    /// whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

/// <summary>
/// Empty in this stub, whereas NGUI's UIRoot scales the UI to the screen; UIAnchor and UIScrollView
/// below likewise do nothing here.
/// </summary>
public class UIRoot : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }
