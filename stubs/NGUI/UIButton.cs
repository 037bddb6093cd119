// Stand-in for NGUI's UIButtonColor and UIButton (Unity plug-in, not in the repo): the button state follows the
// hover/press messages UICamera sends, isEnabled switches the collider, and a click runs onClick; colours are not
// tweened.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    [SerializeField] protected State mState = State.Normal;
    protected bool mIsHovered;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
    }

    protected virtual void OnHover(bool isOver)
    {
        mIsHovered = isOver;
        if (isEnabled && mState != State.Pressed) SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        if (isPressed) SetState(State.Pressed, false);
        else SetState(mIsHovered ? State.Hover : State.Normal, false);
    }

    protected virtual void OnDisable()
    {
        mIsHovered = false;
        if (mState != State.Disabled) mState = State.Normal;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    // A button is enabled while the behaviour is and its collider (if it has one) is enabled; switching it toggles the
    // collider, so UICamera no longer hits a disabled button.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            if (col != null) return col.enabled;
            Collider2D col2D = GetComponent<Collider2D>();
            if (col2D != null) return col2D.enabled;
            return true;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            Collider2D col2D = GetComponent<Collider2D>();
            if (col != null) col.enabled = value;
            else if (col2D != null) col2D.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public override void SetState(State state, bool instant)
    {
        if (state != State.Disabled && !isEnabled) state = State.Disabled;
        base.SetState(state, instant);
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
