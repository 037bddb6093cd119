// Stand-in for the Unity player's mouse messages (OnMouseDown/Up/UpAsButton/Drag/Enter/Over/Exit):
// at the start of each frame the mouse is ray-cast from the screen cameras (highest depth first)
// against the 3D and the 2D colliders, and the hit objects get the messages by name. A message
// that returns IEnumerator runs as a coroutine, as in Unity.

namespace UnityEngine
{
    internal static class MouseEvents
    {
        static bool s_Hooked;
        // slot 0: 3D colliders, slot 1: 2D colliders
        static readonly GameObject[] s_Over = new GameObject[2];
        static readonly GameObject[] s_Down = new GameObject[2];

        internal static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            Engine.FrameStart += OnFrame;
            Engine.ResetStatics += Clear;
        }

        static void Clear()
        {
            for (int i = 0; i < 2; i++) { s_Over[i] = null; s_Down[i] = null; }
        }

        static void OnFrame()
        {
            Vector3 mouse = Input.mousePosition;
            var hit = new GameObject[2];
            var done = new bool[2];
            Camera[] cams = Camera.allCameras;
            for (int i = cams.Length - 1; i >= 0; i--)
            {
                Camera cam = cams[i];
                if (cam.targetTexture != null || !cam.pixelRect.Contains(mouse))
                    continue;
                int mask = cam.cullingMask & cam.eventMask & Physics.DefaultRaycastLayers;
                Ray ray = cam.ScreenPointToRay(mouse);
                float dist = cam.farClipPlane - cam.nearClipPlane;
                bool clears = cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor;
                if (!done[0])
                {
                    RaycastHit h;
                    if (Physics.Raycast(ray, out h, dist, mask)) { hit[0] = h.collider.gameObject; done[0] = true; }
                    else if (clears) done[0] = true;
                }
                if (!done[1])
                {
                    RaycastHit2D h2 = Physics2D.GetRayIntersection(ray, dist, mask);
                    if (h2.collider != null) { hit[1] = h2.collider.gameObject; done[1] = true; }
                    else if (clears) done[1] = true;
                }
            }

            for (int s = 0; s < 2; s++)
            {
                GameObject cur = hit[s];
                if (Input.GetMouseButtonDown(0))
                {
                    if (cur != null) { s_Down[s] = cur; Send(cur, "OnMouseDown"); }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    GameObject down = s_Down[s];
                    s_Down[s] = null;
                    if (down != null)
                    {
                        if (down == cur) Send(down, "OnMouseUpAsButton");
                        Send(down, "OnMouseUp");
                    }
                }
                else if (Input.GetMouseButton(0) && s_Down[s] != null)
                    Send(s_Down[s], "OnMouseDrag");

                GameObject prev = s_Over[s];
                if (!ReferenceEquals(prev, cur))
                {
                    if (prev != null) Send(prev, "OnMouseExit");
                    if (cur != null) Send(cur, "OnMouseEnter");
                }
                if (cur != null) Send(cur, "OnMouseOver");
                s_Over[s] = cur;
            }
        }

        static void Send(GameObject go, string message)
        {
            if (go != null) Engine.Send(go, message, null);
        }
    }
}
