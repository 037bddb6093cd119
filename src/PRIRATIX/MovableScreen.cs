/*
 * Lets the player drag a screen object while keeping its collider covering the rectangle it
 * covered at initialization. Initialize records the BoxCollider2D bounds as limits. This happens
 * one frame after Start, or earlier on the first drag, on a zoom, or on enable when
 * InitializeOnEnable is set. Each drag move and each zoom from a ZoomableScreen on the same object
 * moves the transform and then CheckBounds shifts it back inside the limits. OnEnable and
 * OnDisable attach and detach the drag and zoom handlers as a pair.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

namespace PRIRATIX
{
    /// <summary>
    /// Перемещение экрана перетаскиванием в пределах его начальных границ.
    /// </summary>
    [RequireComponent(typeof(DragableObject))]
    [RequireComponent(typeof(BoxCollider2D))]
    public class MovableScreen : MonoBehaviour
    {   
        [Tooltip("Блокировка перемещения экрана.")]
        public bool IsScreenMoveLocked = false;

        [Tooltip("Инициализировать в OnEnable. Нужно ставить только в особых случаях, например, когда зум в хо сразу после загрузки выключается.")]
        public bool InitializeOnEnable = false;

        public delegate void MoveScreenHandler(MovableScreen screen);
        public event MoveScreenHandler OnMoveScreenInitialized;
        public event MoveScreenHandler OnMoveScreen;

        BoxCollider2D MyBoxCollider;
        DragableObject MyDragable;

        Vector3 posMin;
        Vector3 posMax;

        bool IsInitialized = false;

        void Awake()
        {
            MyBoxCollider = gameObject.GetComponent<BoxCollider2D>();
            MyDragable = gameObject.GetComponent<DragableObject>();

            // IsScreenMoveLocked is read only here and in OnEnable, so changing it later takes
            // effect on the next enable.
            MyDragable.enabled = !IsScreenMoveLocked;
        }

        IEnumerator Start()
        {
            // Waits one frame before recording bounds. Start calls Initialize without checking
            // IsInitialized, so an earlier initialization is recorded again here and
            // OnMoveScreenInitialized is raised a second time.
            yield return null;
            Initialize();
        }

        void Initialize()
        {
            IsInitialized = true;

            // These bounds become the limits the collider must keep covering after every drag or
            // zoom.
            posMin = MyBoxCollider.bounds.min;
            posMax = MyBoxCollider.bounds.max;

            if(OnMoveScreenInitialized != null)
            {
                OnMoveScreenInitialized.Invoke(this);
            }
        }

        void OnEnable()
        {
            if (MyDragable == null)
            {
                MyDragable = gameObject.GetComponent<DragableObject>();
            }
            MyDragable.enabled = !IsScreenMoveLocked;
            MyDragable.OnDragStart += dragable_OnDragStart;
            MyDragable.OnDragMove += dragable_OnDragMove;

            ZoomableScreen zs = gameObject.GetComponent<ZoomableScreen>();
            if (zs != null)
            {
                zs.OnZoomScreen += OnZoomScreen;
            }

            // Lets an object that is enabled after loading record its limits at once instead of
            // waiting for Start.
            if(!IsInitialized && InitializeOnEnable)
            {
                Initialize();
            }
        }

        void OnDisable()
        {
            MyDragable.OnDragStart -= dragable_OnDragStart;
            MyDragable.OnDragMove -= dragable_OnDragMove;
            MyDragable.enabled = false;

            ZoomableScreen zs = gameObject.GetComponent<ZoomableScreen>();
            if (zs != null)
            {
                zs.OnZoomScreen -= OnZoomScreen;
            }
        }

        void dragable_OnDragStart(DragableObject obj)
        {
            if(!IsInitialized)
            {
                Initialize();
            }
        }

        void dragable_OnDragMove(DragableObject obj)
        {     
            CheckBounds();
            if(OnMoveScreen != null)
            {
                OnMoveScreen(this);
            }
        }

        void OnZoomScreen(ZoomableScreen screen, float currZoom, float prevZoom, Vector2 zoomPos)
        {
            if (!IsInitialized)
            {
                Initialize();
            }
            
            Vector3 centerpos = new Vector3(zoomPos.x, zoomPos.y, 0);

            // Scales the offset from the zoom point by the zoom ratio. For example, position
            // (4,0), zoom point (0,0) and zoom 1 to 2 give a ratio of 2, so the new position is
            // (8,0). The z offset is kept.
            Vector3 ipos = transform.position - centerpos;
            float curpower = currZoom / prevZoom;
            ipos = new Vector3(ipos.x * curpower, ipos.y * curpower, ipos.z);

            transform.position = centerpos + ipos;

            CheckBounds();
        }

        public void CheckBounds()
        {
            Vector3 offset = new Vector3(0, 0, 0);
            // If the left edge has moved right of its limit, the object is shifted back left. For
            // example, limits -10..10 and bounds -7..13 give an offset of -3. The right edge is
            // checked only when the left one is in place, and y is handled the same way.
            if (MyBoxCollider.bounds.min.x > posMin.x)
            {
                offset.x = posMin.x - MyBoxCollider.bounds.min.x;
            }
            else if (MyBoxCollider.bounds.max.x < posMax.x)
            {
                offset.x = posMax.x - MyBoxCollider.bounds.max.x;
            }
            if (MyBoxCollider.bounds.min.y > posMin.y)
            {
                offset.y = posMin.y - MyBoxCollider.bounds.min.y;
            }
            else if (MyBoxCollider.bounds.max.y < posMax.y)
            {
                offset.y = posMax.y - MyBoxCollider.bounds.max.y;
            }

            transform.position += offset;
        }
    }
}
