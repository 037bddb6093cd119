// Stand-in for NGUI's UIProgressBar and UISlider (Unity plug-in, not in the repo): a value clamped to 0..1 (snapped
// to numberOfSteps), onChange runs when it changes; a slider follows the pointer
// pressed and dragged on its collider, left to right. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return Snap(mValue); }
        set
        {
            float v = Snap(Mathf.Clamp01(value));
            if (v == Snap(mValue)) return;
            mValue = v;
            if (onChange.Count > 0) EventDelegate.Execute(onChange);
        }
    }

    // The alpha of the widget drawn by this bar (a widget on the same object); 1 without one.
    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
        }
    }

    float Snap(float v)
    {
        if (numberOfSteps > 1)
        {
            float steps = numberOfSteps - 1;
            v = Mathf.Round(v * steps) / steps;
        }
        return v;
    }
}

public class UISlider : UIProgressBar
{
    protected void OnPress(bool pressed)
    {
        if (pressed && enabled) value = ValueAtPointer();
    }

    protected void OnDrag(Vector2 delta)
    {
        if (enabled) value = ValueAtPointer();
    }

    // Position of the pointer across the slider's box collider, 0 at its left edge and 1 at its right edge.
    float ValueAtPointer()
    {
        Camera cam = UICamera.currentCamera;
        if (cam == null) return value;
        Vector3 world = cam.ScreenToWorldPoint(new Vector3(UICamera.lastEventPosition.x, UICamera.lastEventPosition.y, 0f));
        Vector3 local = transform.InverseTransformPoint(world);
        float center, width;
        BoxCollider box = GetComponent<BoxCollider>();
        BoxCollider2D box2D = GetComponent<BoxCollider2D>();
        if (box != null) { center = box.center.x; width = box.size.x; }
        else if (box2D != null) { center = box2D.offset.x; width = box2D.size.x; }
        else return value;
        if (width <= 0f) return value;
        return (local.x - (center - width * 0.5f)) / width;
    }
}
