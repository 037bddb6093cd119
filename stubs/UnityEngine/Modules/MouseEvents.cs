// Stand-in for the Unity player's mouse messages (OnMouseDown/Up/UpAsButton/Drag/Enter/Over/Exit):
// at the start of each frame the mouse is ray-cast from the cameras that render to the screen
// (highest depth first, each against the layers it renders) into the 3D and the 2D colliders; the
// first 3D and the first 2D object hit get the messages by name. A message that returns IEnumerator
// runs as a coroutine, as in Unity.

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
            Camera[] cams = Camera.allCameras;
            for (int i = cams.Length - 1; i >= 0; i--)
            {
                Camera cam = cams[i];
                if (cam.targetTexture != null || !cam.pixelRect.Contains(mouse))
                    continue;
                int mask = cam.cullingMask & Physics.DefaultRaycastLayers;
                Ray ray = cam.ScreenPointToRay(mouse);
                float dist = cam.farClipPlane - cam.nearClipPlane;
                RaycastHit h;
                if (hit[0] == null && Physics.Raycast(ray, out h, dist, mask))
                    hit[0] = h.collider.gameObject;
                if (hit[1] == null)
                {
                    RaycastHit2D h2 = Physics2D.GetRayIntersection(ray, dist, mask);
                    if (h2.collider != null) hit[1] = h2.collider.gameObject;
                }
            }

            for (int s = 0; s < 2; s++)
            {
                GameObject cur = hit[s];
                GameObject prev = s_Over[s];
                s_Over[s] = cur;
                if (!ReferenceEquals(prev, cur))
                {
                    if (prev != null) Send(prev, "OnMouseExit");
                    if (cur != null) Send(cur, "OnMouseEnter");
                }
                if (cur != null) Send(cur, "OnMouseOver");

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
                        Send(down, "OnMouseUp");
                        if (down == cur) Send(down, "OnMouseUpAsButton");
                    }
                }
                else if (Input.GetMouseButton(0) && s_Down[s] != null)
                    Send(s_Down[s], "OnMouseDrag");
            }
        }

        static void Send(GameObject go, string message)
        {
            if (go != null) Engine.Send(go, message, null);
        }
    }
}
