// Stand-in for NGUI's UICamera (Unity plug-in, not in the repo): a component on a camera that turns the mouse into
// NGUI's messages. The object under the pointer is found through the cameras carrying a UICamera (highest camera depth
// first) by hit-testing their colliders (3D and 2D) on the layers the camera sees, the highest widget depth winning,
// then the nearest; it gets OnHover(bool), OnPress(bool), OnDrag(Vector2) and OnClick by SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    const float DragThreshold = 4f;     // pixels moved while pressed before OnDrag is sent
    const float ClickThreshold = 10f;   // pixels moved while pressed that cancel the click

    static readonly List<UICamera> list = new List<UICamera>();

    public static GameObject hoveredObject;
    public static GameObject pressedObject;
    public static Camera currentCamera;
    public static Vector2 lastEventPosition;

    static bool sDragging;
    static bool sClickCancelled;
    static Vector2 sPressPosition;
    static Vector2 sLastPosition;
    static int sLastFrame = -1;

    public LayerMask eventReceiverMask = -1;

    Camera mCamera;

    static UICamera()
    {
        Engine.ResetStatics += () =>
        {
            list.Clear();
            hoveredObject = null;
            pressedObject = null;
            currentCamera = null;
            lastEventPosition = Vector2.zero;
            sDragging = false;
            sClickCancelled = false;
            sLastFrame = -1;
        };
    }

    public Camera cachedCamera
    {
        get
        {
            if (mCamera == null) mCamera = GetComponent<Camera>();
            return mCamera;
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    // Only one UICamera processes the pointer each frame; it hit-tests through all of them.
    void Update()
    {
        if (sLastFrame == Time.frameCount) return;
        sLastFrame = Time.frameCount;
        ProcessMouse();
    }

    static void ProcessMouse()
    {
        Vector3 mp = Input.mousePosition;
        Vector2 pos = new Vector2(mp.x, mp.y);
        lastEventPosition = pos;
        Camera hitCamera;
        GameObject hit = Raycast(pos, out hitCamera);

        bool down = Input.GetMouseButtonDown(0);
        bool up = Input.GetMouseButtonUp(0);
        bool held = Input.GetMouseButton(0);

        if (pressedObject == null && !down) SetHovered(hit);

        if (down)
        {
            SetHovered(hit);
            pressedObject = hit;
            currentCamera = hitCamera;
            sPressPosition = pos;
            sDragging = false;
            sClickCancelled = false;
            UIInput input = hit != null ? hit.GetComponent<UIInput>() : null;
            if (input != null) input.isSelected = true;
            else if (UIInput.selection != null) UIInput.selection.isSelected = false;
            Notify(pressedObject, "OnPress", true);
        }
        else if (held && pressedObject != null && pos != sLastPosition)
        {
            float moved = (pos - sPressPosition).magnitude;
            if (moved > ClickThreshold) sClickCancelled = true;
            if (!sDragging && moved > DragThreshold) sDragging = true;
            if (sDragging) Notify(pressedObject, "OnDrag", pos - sLastPosition);
        }

        if (up)
        {
            GameObject pressed = pressedObject;
            pressedObject = null;
            if (pressed != null)
            {
                Notify(pressed, "OnPress", false);
                if (hit == pressed && !sClickCancelled) Notify(pressed, "OnClick", null);
            }
            sDragging = false;
            SetHovered(Raycast(pos, out hitCamera));
        }
        sLastPosition = pos;
    }

    static void SetHovered(GameObject go)
    {
        if (hoveredObject == go) return;
        if (hoveredObject != null) Notify(hoveredObject, "OnHover", false);
        hoveredObject = go;
        if (hoveredObject != null) Notify(hoveredObject, "OnHover", true);
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    // The topmost object under the screen point, or null.
    static GameObject Raycast(Vector2 screen, out Camera hitCamera)
    {
        hitCamera = null;
        List<UICamera> cams = new List<UICamera>();
        foreach (UICamera uc in list)
            if (uc != null && uc.enabled && uc.cachedCamera != null && uc.cachedCamera.enabled && uc.gameObject.activeInHierarchy) cams.Add(uc);
        cams.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));

        foreach (UICamera uc in cams)
        {
            Camera cam = uc.cachedCamera;
            int mask = cam.cullingMask & uc.eventReceiverMask.value;
            GameObject best = null;
            int bestDepth = int.MinValue;
            float bestDist = float.MaxValue;

            Ray ray = cam.ScreenPointToRay(new Vector3(screen.x, screen.y, 0f));
            foreach (RaycastHit h in Physics.RaycastAll(ray, Mathf.Infinity, mask))
                Consider(h.collider != null ? h.collider.gameObject : null, h.distance, ref best, ref bestDepth, ref bestDist);

            Vector3 world = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
            foreach (Collider2D c in Physics2D.OverlapPointAll(new Vector2(world.x, world.y), mask))
                if (c != null) Consider(c.gameObject, Vector3.Dot(c.transform.position - cam.transform.position, cam.transform.forward), ref best, ref bestDepth, ref bestDist);

            if (best != null)
            {
                hitCamera = cam;
                return best;
            }
        }
        return null;
    }

    static void Consider(GameObject go, float dist, ref GameObject best, ref int bestDepth, ref float bestDist)
    {
        if (go == null || !go.activeInHierarchy) return;
        int depth;
        if (!IsVisible(go, out depth)) return;
        if (depth > bestDepth || (depth == bestDepth && dist < bestDist))
        {
            best = go;
            bestDepth = depth;
            bestDist = dist;
        }
    }

    // A collider whose widget is disabled or fully transparent (itself or through its panel) is not hit; the depth
    // is the widget's, or the highest among its children, or int.MinValue without widgets.
    static bool IsVisible(GameObject go, out int depth)
    {
        depth = int.MinValue;
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            if (!w.enabled) return false;
            UIPanel panel = go.GetComponentInParent<UIPanel>();
            if (w.alpha * (panel != null ? panel.alpha : 1f) < 0.001f) return false;
            depth = w.depth;
            return true;
        }
        foreach (UIWidget child in go.GetComponentsInChildren<UIWidget>())
            if (child.enabled && child.depth > depth) depth = child.depth;
        return true;
    }
}
