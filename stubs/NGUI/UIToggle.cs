// Stand-in for NGUI's UIToggle (Unity plug-in, not in the repo): a checkbox / radio button. A click flips it,
// toggles sharing a group keep only one on, and onChange runs when it changes; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;
    [SerializeField] bool mStarted;

    static UIToggle()
    {
        Engine.ResetStatics += () => list.Clear();
    }

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set { Set(value, true); }
    }

    void Start()
    {
        if (!mStarted)
        {
            mIsActive = startsActive;
            mStarted = true;
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            startsActive = state;
            return;
        }
        // In a group one option stays on unless the group allows none.
        if (!state && group != 0 && !optionCanBeNone && mIsActive && !AnotherActiveInGroup()) return;
        Apply(state, notify);
    }

    void Apply(bool state, bool notify)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            foreach (UIToggle other in list.ToArray())
                if (other != this && other != null && other.group == group && other.mIsActive) other.Apply(false, notify);
        }

        mIsActive = state;
        if (notify && onChange.Count > 0) EventDelegate.Execute(onChange);
    }

    bool AnotherActiveInGroup()
    {
        foreach (UIToggle other in list)
            if (other != this && other != null && other.group == group && other.mIsActive) return true;
        return false;
    }
}
