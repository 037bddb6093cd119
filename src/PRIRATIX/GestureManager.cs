/*
 * Routes input events from the input manager to registered gesture objects (clickable, draggable,
 * rotatable, long-touch and zoomable) and keeps per-finger state for the gestures in progress.
 * Every touch is resolved by SelectObjects, which hit-tests the priority-sorted object list. It
 * honours pause, disabled and allow-only zones, and it returns only the hit objects that share the
 * top priority. A started drag or rotation is stored in CapturedObjects under its finger index
 * until a move-end, a second click or UncaptureAllObjects releases it. Drops are resolved against
 * registered drop zones. Zoom and long-touch gestures each keep their own current object, and an
 * active zoom blocks new drags until the pinch ends.
 */
using Adv;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PRIRATIX
{
    /// <summary>
    /// Singleton component that owns the gesture registries and the capture, long-touch and zoom
    /// state shared by all the input handlers below.
    /// </summary>
    public class GestureManager : SingletonMB<GestureManager>
    {
        /// <summary>
        /// Filter passed to SelectObjects to keep only hit objects of one gesture kind; none keeps
        /// every hit object.
        /// </summary>
        private enum ObjectSelectType
        {
            none,
            zoomable,
            dragable,
            longtouch,
        };

        /// <summary>
        /// Orders gesture objects by descending Priority, with null entries last. For example,
        /// priorities 3 and 7 give CompareTo = -1, which is negated to 1, so 7 sorts first.
        /// SelectObjects relies on this order.
        /// </summary>
        public class PriorityComparer : System.Collections.Generic.IComparer<GestureObjectBase>
        {
            public PriorityComparer() { }

            public int Compare(GestureObjectBase object1, GestureObjectBase object2)
            {
                // A null first argument sorts after a non-null one, and two nulls are equal.
                if (object1 == null)
                {
                    if (object2 == null)
                        return 0;
                    else
                        return 1;
                }

                if (object2 == null)
                    return -1;

                return -object1.Priority.CompareTo(object2.Priority);
            }
        }

        /// <summary>
        /// The zoomable object whose zoom is in progress. It is set when ZoomStart accepts a
        /// two-finger touch and cleared on pinch end or cancel.
        /// </summary>
        private ZoomableObject _zoomObject;
        public ZoomableObject ZoomObject
        {
            get
            {
                return _zoomObject;
            }

            set
            {
                _zoomObject = value;
            }
        }

        /// \~english @brief Gesture configuration. \~russian @brief Конфигурация жестов.
        [NonSerialized]
        public GestureParams Params;

        /// <summary>
        /// Set when AddGestureObject appends an object. LateUpdate then re-sorts the list once and
        /// clears the flag, so objects added during a frame may sit out of priority order until
        /// that frame's LateUpdate.
        /// </summary>
        [NonSerialized]
        public bool GestureObjectsListIsDirty = false;

        /// <summary>
        /// Screen position of the latest simple touch by finger 0, recorded before any object
        /// handling, even while gameplay is locked.
        /// </summary>
        [NonSerialized]
        public Vector3 LastClickPosition = new Vector3(0, 0, 0);

        /// <summary>
        /// All registered gesture objects, kept sorted by descending priority so that SelectObjects
        /// can stop early.
        /// </summary>
        private List<GestureObjectBase> GestureObjects = new List<GestureObjectBase>();

        /// <summary>
        /// Object currently under the pointer that has been sent ZoneOver(true). Update changes it,
        /// and ResetMouseOver clears it after sending ZoneOver(false).
        /// </summary>
        protected GestureObjectBase overZone;
        /// <summary>
        /// Cleared while a zoom starts and set again on pinch end, zoom cancel or any touch-up;
        /// OnTouchMoveStart begins no drag while it is false.
        /// </summary>
        private bool bDragEnabled = true;

        /// <summary>
        /// Finger index mapped to the draggable or rotatable object that finger holds. Each finger
        /// holds at most one object, and the first capture wins.
        /// </summary>
        private Dictionary<Int32, GestureObjectBase> CapturedObjects = new Dictionary<Int32, GestureObjectBase>();

        /// <summary>
        /// Finger index mapped to the long-touch object started by that finger. While an entry
        /// exists, DragStart refuses to start a drag with the same finger.
        /// </summary>
        private Dictionary<Int32, LongTouchObject> longTouchObjects = new Dictionary<int, LongTouchObject>();

        /// <summary>
        /// Touch ids registered through CaptureTouch, without duplicates.
        /// </summary>
        private List<int> m_captured_touches = new List<int>();

        /// <summary>
        /// Zones tested by TryDropOnZone, in registration order; AddDropZone admits only DropZone
        /// instances.
        /// </summary>
        private List<GestureObjectBase> dropZones = new List<GestureObjectBase>();

        /// <summary>
        /// Objects whose 2D colliders block touches for gesture objects that don't set
        /// AllowTouchDisabledZones.
        /// </summary>
        private List<GameObject> disableTouchZones = new List<GameObject>();

        /// <summary>
        /// When non-empty, touches outside all of these objects are ignored by gesture objects that
        /// don't set AllowTouchDisabledZones.
        /// </summary>
        private List<GameObject> AllowTouchZones = new List<GameObject>();

        private int mouseOverCounter = 5;

        /// <summary>
        /// Duplicates are ignored. A new object only marks the list dirty, and the sort waits for
        /// LateUpdate.
        /// </summary>
        public void AddGestureObject(GestureObjectBase obj)
        {
            if (!GestureObjects.Contains(obj))
            {
                GestureObjects.Add(obj);
                GestureObjectsListIsDirty = true;
            }
        }

        /// <summary>
        /// Unregisters the object and drops every finger capture that points at it, so later move
        /// or end events for those fingers no longer reach it.
        /// </summary>
        public void RemoveGestureObject(GestureObjectBase obj)
        {
            if (obj == null)
                return;

            // The hover is cleared first so that the removed object still receives ZoneOver(false)
            // and overZone does not keep a removed entry.
            if (overZone == obj)
                ResetMouseOver();

            // Matches are collected before removal so that GestureObjects is not modified while it
            // is being enumerated.
            List<GestureObjectBase> delList = new List<GestureObjectBase>();

            foreach (GestureObjectBase go in GestureObjects)
            {
                if (go == obj)
                {
                    delList.Add(go);
                }
            }

            //Uncapture all instances of deleted object
            List<Int32> delKeys = new List<int>();
            // Keys are gathered in a separate list because removing from a Dictionary during its
            // own enumeration throws InvalidOperationException.
            foreach (Int32 key in CapturedObjects.Keys)
            {
                if (delList.Contains(CapturedObjects[key]))
                    delKeys.Add(key);
            }

            foreach (Int32 key in delKeys)
            {
                CapturedObjects.Remove(key);
            }

            foreach(GestureObjectBase go in delList)
            {
                GestureObjects.Remove(go);
            }
        }

        /// <summary>
        /// Game-manager and cursor events are bound here and unbound in OnDestroy. Input events are
        /// bound separately in OnEnable and OnDisable.
        /// </summary>
        void Start()
        {
            GameManager.OnLockGameplay += OnLockGameplay;

            PlayerCursor.OnCursorHide += HandleOnCursorHide;
        }

        /// <summary>
        /// Hiding or showing the cursor clears the hover so that the hovered object gets
        /// ZoneOver(false).
        /// </summary>
        void HandleOnCursorHide(bool bHide)
        {
            ResetMouseOver();
        }

        void OnDestroy()
        {
            GameManager.OnLockGameplay -= OnLockGameplay;

            PlayerCursor.OnCursorHide -= HandleOnCursorHide;

            base.OnDestroy();
        }

        /// \~english @brief Called on object activate. \~russian @brief Вызывается при активации объекта.
        void OnEnable()
        {
            // Loads the "Gesture" prefab from Resources, parents the copy under this object and
            // reads its GestureParams into Params.
            GameObject load = Resources.Load<GameObject>("Gesture");
            load = Instantiate(load) as GameObject;
            if (load == null)
            {
                Debug.LogError("Could't load resource: Gesture");
            }
            else
            {
                load.transform.parent = gameObject.transform;
                Params = load.GetComponent<GestureParams>();
            }

            gzApplication.OnGameFocused += HandleOnGameFocused;

            // Each subscription here is matched by an unsubscription in OnDisable, so a disabled
            // manager receives no input events.
            SingletonMB<gzInputManager>.Instance.OnSimpleTouch += OnSimpleTouch;
            SingletonMB<gzInputManager>.Instance.OnTouchUp += OnTouchUp;
            SingletonMB<gzInputManager>.Instance.OnTouchMoveStart += OnTouchMoveStart;
            SingletonMB<gzInputManager>.Instance.OnTouchMove += OnTouchMove;
            SingletonMB<gzInputManager>.Instance.OnTouchMoveEnd += OnTouchMoveEnd;

            SingletonMB<gzInputManager>.Instance.OnLongTouchStart += OnLongTouchStart;
            SingletonMB<gzInputManager>.Instance.OnLongTouchEnd += OnLongTouchEnd;

            SingletonMB<gzInputManager>.Instance.OnTouchStart2Fingers += OnTouchStart2Fingers;
            SingletonMB<gzInputManager>.Instance.OnTouchCancel2Fingers += OnTouchCancel2Fingers;
            SingletonMB<gzInputManager>.Instance.OnPinchIn += OnPinchIn;
            SingletonMB<gzInputManager>.Instance.OnPinchOut += OnPinchOut;
            SingletonMB<gzInputManager>.Instance.OnPinchEnd += OnPinchEnd;
        }

        /// \~english @brief Called on object deactivate. \~russian @brief Вызывается при деактивации объекта.
        void OnDisable()
        {
            gzApplication.OnGameFocused -= HandleOnGameFocused;

            SingletonMB<gzInputManager>.Instance.OnSimpleTouch -= OnSimpleTouch;
            SingletonMB<gzInputManager>.Instance.OnTouchUp -= OnTouchUp;
            SingletonMB<gzInputManager>.Instance.OnTouchMoveStart -= OnTouchMoveStart;
            SingletonMB<gzInputManager>.Instance.OnTouchMove -= OnTouchMove;
            SingletonMB<gzInputManager>.Instance.OnTouchMoveEnd -= OnTouchMoveEnd;

            SingletonMB<gzInputManager>.Instance.OnLongTouchStart -= OnLongTouchStart;
            SingletonMB<gzInputManager>.Instance.OnLongTouchEnd -= OnLongTouchEnd;

            SingletonMB<gzInputManager>.Instance.OnTouchStart2Fingers -= OnTouchStart2Fingers;
            SingletonMB<gzInputManager>.Instance.OnTouchCancel2Fingers -= OnTouchCancel2Fingers;
            SingletonMB<gzInputManager>.Instance.OnPinchIn -= OnPinchIn;
            SingletonMB<gzInputManager>.Instance.OnPinchOut -= OnPinchOut;
            SingletonMB<gzInputManager>.Instance.OnPinchEnd -= OnPinchEnd;
        }

        /// <summary>
        /// A change in application focus clears the hover, in the same way as a cursor hide.
        /// </summary>
        private void HandleOnGameFocused(bool bFocus)
        {
            ResetMouseOver();
        }

        /// <summary>
        /// Hides the Renderer and UISprite of every captured object while gameplay is locked and
        /// shows them again on unlock. DragEnd and UncaptureAllObjects also re-enable them when a
        /// capture ends.
        /// </summary>
        private void OnLockGameplay(bool bLock)
        {
            foreach (var item in CapturedObjects)
            {
                if (item.Value != null)
                {
                    Renderer rend = item.Value.GetComponent<Renderer>();
                    if (rend)
                    {
                        rend.enabled = !bLock;
                    }

                    UISprite spr = item.Value.GetComponent<UISprite>();
                    if (spr)
                    {
                        spr.enabled = !bLock;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a tap by finger 0 only. Clickable and rotate-by-click objects at the top
        /// priority get the tap first, in list order. If none of them accepts it, the tap drives
        /// click-click mode instead. In that mode the first tap captures a draggable or rotatable
        /// object that follows the mouse, and a second tap on finger 0 ends that capture.
        /// </summary>
        private void OnSimpleTouch(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (fingerIndex > 0)
            {
                return;
            }

            LastClickPosition = pos;

            bool bIsClickClick = false;

            List<GestureObjectBase> list = SelectObjects(startPos);

            if (!SingletonMB<GameManager>.Instance.LockGameplay)
            {
                foreach (GestureObjectBase obj in list)
                {
                    // A clickable object is skipped while anything is captured, unless it sets
                    // AllowClickByDragableItem, so that a held item does not trigger clicks on
                    // objects beneath it.
                    ClickableObject cliableObj = obj as ClickableObject;
                    if (cliableObj)
                    {
                        if ((!cliableObj.AllowClickByDragableItem) && CapturedObjects.Count > 0)
                            continue;

                        if (cliableObj.Click())
                        {
                            bIsClickClick = true;
                            break;
                        }
                    }

                    RotateObject rotObj = obj as RotateObject;
                    if (rotObj)
                    {
                        if (rotObj.RotateByClick())
                        {
                            bIsClickClick = true;
                            break;
                        }
                    }
                }


                if (!bIsClickClick)
                {
                    // Finger 0 already holds something, so this tap is the second click: it ends
                    // the capture only if that capture was started in click-click mode.
                    if (CapturedObjects.ContainsKey(fingerIndex))
                    {
                        DragableObject dragObj = CapturedObjects[fingerIndex] as DragableObject;
                        if (dragObj)
                        {
                            if (dragObj.IsClickClick)
                            {
                                DragEnd(dragObj, fingerIndex);
                            }
                        }
                        else
                        {
                            RotateObject rotObj = CapturedObjects[fingerIndex] as RotateObject;
                            if (rotObj && rotObj.IsClickClick)
                            {
                                RotateEnd(rotObj, fingerIndex);
                            }
                        }
                    }
                    else if (!SingletonMB<GameManager>.Instance.LockGameplay)
                    {
                        // Nothing is held, so the first object that accepts a click-click start
                        // becomes captured. Draggables without allowClickClick or that are
                        // disabled are skipped.
                        foreach (GestureObjectBase obj in list)
                        {
                            DragableObject dragObj = obj as DragableObject;
                            if (dragObj)
                            {
                                if (!dragObj.allowClickClick)
                                    continue;
                                if (dragObj.enabled)
                                {
                                    if (DragStart(dragObj, fingerIndex, pos, startPos, true))
                                        break;
                                }
                            }
                            else
                            {
                                RotateObject rotObj = obj as RotateObject;
                                if (rotObj&& rotObj.enabled)
                                {
                                    if (RotateStart(rotObj, fingerIndex, pos, true))
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A finger lift finishes that finger's long touch, if it has one. It also re-enables
        /// drags, which a zoom start may have disabled.
        /// </summary>
        private void OnTouchUp(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (longTouchObjects.ContainsKey(fingerIndex))
            {
                LongTouchObject obj = longTouchObjects[fingerIndex];

                obj.TouchUp(pos, startPos);
                RemoveCurrentLongTouchObject(fingerIndex);
            }

            bDragEnabled = true;
        }

        /// \~english @brief Stores the touch gesture object. \~russian @brief Сохраняет касание жеста объекта.
        private void AddCapturedObject(GestureObjectBase obj, Int32 touch)
        {
            if (!CapturedObjects.ContainsKey(touch))
                CapturedObjects.Add(touch, obj);
        }

        /// \~english @brief Deleting save object gesture touch. \~russian @brief Удаление сохранить объект касание жеста.
        private void RemoveCapturedObject(Int32 touch)
        {
            CapturedObjects.Remove(touch);
        }

        /// \~english @brief Gets the amount of objects captured. \~russian @brief Получает количество объектов захвачен.
        public Int32 GetCapturedCount() { return CapturedObjects.Count; }

        /// <summary>
        /// Looks up registered objects by GameObject name and reports whether any draggable among
        /// them has DragStarted set. It does not consult CapturedObjects.
        /// </summary>
        public bool IsObjectCaptured(string name)
        {
            foreach (var item in GestureObjects)
            {
                if (item.name == name)
                {
                    DragableObject drag = item as DragableObject;
                    if (drag)
                    {
                        if (drag.DragStarted)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Starts a drag or rotation for finger 0 only. Nothing starts while gameplay is locked or
        /// a zoom is active, which is when bDragEnabled is false. Candidates come from
        /// SelectObjects filtered to draggables and rotatables, and the first one that accepts
        /// becomes captured.
        /// </summary>
        private void OnTouchMoveStart(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (fingerIndex > 0)
            {
                return;
            }

            if (SingletonMB<GameManager>.Instance.LockGameplay)
            {
                return;
            }

            if (!bDragEnabled)
                return;

            List<GestureObjectBase> list = SelectObjects(startPos, ObjectSelectType.dragable);
            foreach (GestureObjectBase obj in list)
            {
                DragableObject dragable = obj as DragableObject;
                if (dragable)
                {
                    if (DragStart(dragable, fingerIndex, pos, startPos, false))
                        break;
                }

                RotateObject rotable = obj as RotateObject;
                if (rotable)
                {
                    if (RotateStart(rotable, fingerIndex, pos, false))
                        break;
                }
            }
        }

        /// <summary>
        /// Captures the draggable for the finger only if its own DragStart accepts. With touch
        /// input several fingers may each hold one object, while without touch support a drag
        /// starts only when nothing is captured. Objects that require a long touch before dragging,
        /// and fingers already in a long touch, are refused. Returns whether the capture happened.
        /// </summary>
        public bool DragStart(DragableObject dragable, int fingerId, Vector2 fingerPos, Vector2 fingerStartPos, bool bClickClick)
        {
            bool bResult = false;

            // мультитач поддерживается и используется
            // для перетаскивания только один элемент
            if (Input.touchSupported || CapturedObjects.Count == 0)
            {
                if (!dragable.LongTouchBeforeDrag)
                {
                    if (!longTouchObjects.ContainsKey(fingerId))
                    {
                        if (dragable.DragStart(fingerPos, fingerStartPos, bClickClick))
                        {
                            bResult = true;

                            AddCapturedObject(dragable, fingerId);

                            // A cursor hidden here is shown again by DragEnd or
                            // UncaptureAllObjects when the drag ends.
                            if (dragable.HideCursorIcon)
                            {
                                PlayerCursor.SetVisible(false, dragable.gameObject);
                            }
                        }
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Unlike DragStart, this checks neither the current capture count nor long touches; it
        /// only needs RotateByDragStart to accept.
        /// </summary>
        public bool RotateStart(RotateObject rotable, int fingerId, Vector2 fingerPos, bool bClickClick)
        {
            bool bResult = false;

            if (rotable.RotateByDragStart(fingerPos, bClickClick))
            {
                AddCapturedObject(rotable, fingerId);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Forwards finger motion to the object that finger holds. Click-click captures are skipped
        /// here because Update moves them with the mouse position instead.
        /// </summary>
        private void OnTouchMove(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (SingletonMB<GameManager>.Instance.LockGameplay)
            {
                return;
            }

            // найден объект для перетаскивания
            if (CapturedObjects.ContainsKey(fingerIndex))
            {
                DragableObject dragable = CapturedObjects[fingerIndex] as DragableObject;
                if (dragable)
                {
                    if (!dragable.IsClickClick)
                        dragable.DragMove(pos);
                }
                else
                {
                    RotateObject rotable = CapturedObjects[fingerIndex] as RotateObject;
                    if (rotable)
                    {
                        if (!rotable.IsClickClick)
                            rotable.RotateByDrag(pos);
                    }
                }
            }
        }

        /// <summary>
        /// Runs every frame from Update. It moves the click-click capture held under finger index 0
        /// to the current mouse position. Draggables follow only when touch is not supported, while
        /// rotatables follow either way.
        /// </summary>
        private void Drag_ClickClick()
        {
            if (CapturedObjects.Count > 0)
            {
                DragableObject dragable = CapturedObjects[0] as DragableObject;
                if (dragable)
                {
                    if (dragable.IsClickClick && (!gzInputManager.IsTouchSupported()))
                    {
                        dragable.DragMove(gzInputManager.GetMousePosition());
                    }
                }
                else
                {
                    RotateObject rotable = CapturedObjects[0] as RotateObject;
                    if (rotable)
                    {
                        if (rotable.IsClickClick)
                        {
                            rotable.RotateByDrag(gzInputManager.GetMousePosition());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The end of a finger move releases whatever that finger holds, through DragEnd or
        /// RotateEnd.
        /// </summary>
        private void OnTouchMoveEnd(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (CapturedObjects.ContainsKey(fingerIndex))
            {
                DragableObject dragable = CapturedObjects[fingerIndex] as DragableObject;
                if (dragable)
                {
                    DragEnd(dragable, fingerIndex);
                }
                else
                {
                    RotateObject rotable = CapturedObjects[fingerIndex] as RotateObject;
                    if (rotable)
                    {
                        RotateEnd(rotable, fingerIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the drop point and offers the item to the drop zones. The point starts as the
        /// sentinel (-1000, -1000, -1000), which makes TryDropOnZone test the item's own GameObject
        /// instead of a screen point. A click-click drag with an active touch uses touch 0's
        /// position, and a CursorPoint overrides both with its projected screen position. After the
        /// drop the item either keeps being dragged or is released and restored.
        /// </summary>
        public void DragEnd(DragableObject dragable, int fingerID)
        {
            if (dragable != null)
            {
                // Read before the drop so that the cursor is restored according to the value the
                // drag started with.
                bool cursorVisibility = dragable.HideCursorIcon;

                dragable.RestoreParent();
                // Reset before the drop so that only a zone or the item's DragDrop during this
                // call can ask for the drag to continue.
                dragable.DragContinue = false;
                Vector3 itemPos = new Vector3(-1000, -1000, -1000);

                if (dragable.IsClickClick && gzInputManager.GetTouchCount() > 0)
                {
                    itemPos = gzInputManager.GetTouch(0).position;
                    itemPos.z = 0f;
                }

                if (dragable.CursorPoint)
                {
                    var cam = FindObjectCamera(dragable.gameObject);
                    if (cam)
                    {
                        itemPos = cam.WorldToScreenPoint(dragable.CursorPoint.position);
                        itemPos.z = 0f;
                    }
                }

                TryDropOnZone(dragable, itemPos);

                // Unity's overloaded equality makes a destroyed component compare equal to null,
                // so an item destroyed during the drop is only uncaptured.
                if (dragable == null)
                {
                    RemoveCapturedObject(fingerID);
                }
                else
                {

                    // A click-click drag that a drop marked DragContinue stays captured under the
                    // same finger and resumes following the pointer.
                    if (dragable.DragContinue && dragable.IsClickClick)
                    {
                        dragable.IsClickClick = true;
                        dragable.ContinueDrag();
                    }
                    else
                    {
                        if (dragable != null)
                            dragable.DragEnd();

                        // The item's Renderer and UISprite are re-enabled because OnLockGameplay
                        // may have hidden them while it was captured.
                        RemoveCapturedObject(fingerID);

                        Renderer rend = dragable.GetComponent<Renderer>();
                        if (rend)
                        {
                            rend.enabled = true;
                        }

                        UISprite spr = dragable.GetComponent<UISprite>();
                        if (spr)
                        {
                            spr.enabled = true;
                        }

                        if (cursorVisibility)
                        {
                            PlayerCursor.SetVisible(true, dragable.gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets the rotatable finish, then frees the finger's capture slot.
        /// </summary>
        public void RotateEnd(RotateObject rotable, int fingerID)
        {
            rotable.RotateByDragEnd();
            RemoveCapturedObject(fingerID);
        }

        /// <summary>
        /// Offers the dragged item to each drop zone it hits, skipping zones whose scene root is
        /// paused. Both the zone's OnDragDrop and the item's DragDrop are called for every hit
        /// zone. The first zone for which either accepts ends the search.
        /// </summary>
        public void TryDropOnZone(DragableObject dragable, Vector3 itemPos)
        {
            if (dragable == null)
                return;

            bool isDropAccepted = false;
            List<DropZone> dropedOnZones = new List<DropZone>();

            foreach (GestureObjectBase go in dropZones)
            {
                DropZone zone = go as DropZone;

                if (gzApplication.IsPause(SceneManager.GetSceneRoot(zone.transform)))
                    continue;

                bool bHitToZone = false;

                if (itemPos.x != -1000)
                {
                    // A real screen point is tested against the zone; the -1000 sentinel from
                    // DragEnd switches to testing the item's GameObject.
                    bHitToZone = zone.HitTest(itemPos, 0f);
                }
                else
                {
                    // Only for mouse case (card on mouse)
                    bHitToZone = zone.HitTest(dragable.gameObject);
                }

                if (bHitToZone)
                {
                    dropedOnZones.Add(zone);

                    bool zonedrop = zone.OnDragDrop(dragable);
                    // DragDrop is placed before the || so that the item is notified even when the
                    // zone has already accepted it.
                    zonedrop = dragable.DragDrop(zone) || zonedrop;

                    // currently only one item can be accepted by a zone
                    // but if the zone for example calls a ui element
                    // that allows other items to be placed into the zone
                    // then multiple items can be accepted in the future
                    if (zonedrop)
                    {
                        isDropAccepted = true;
                        break;
                    }
                }
            }

            // When zones were hit but none accepted an inventory item, only the first hit zone
            // whose action is important and not yet executed gets OnWrongItemUse.
            if (!isDropAccepted && dropedOnZones.Count > 0)
            {
                // One item handle in different dropzones is prohibited.
                if ( dragable.GetComponent<advInventoryItemVisual>() != null)
                {
                    foreach (var zone in dropedOnZones)
                    {
                        advActionMB actionMb = zone.GetComponent<advActionMB>();
                        if (actionMb && actionMb.Action && actionMb.Action.IsImportant && !actionMb.Action.GetExecuted())
                        {
                            // wrong item for action
                            actionMb.OnWrongItemUse(dragable);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like AddCapturedObject, the first long-touch object bound to a finger is kept.
        /// </summary>
        private void AddLongTouchObject(LongTouchObject obj, Int32 fingerIndex)
        {
            if (!longTouchObjects.ContainsKey(fingerIndex))
                longTouchObjects.Add(fingerIndex, obj);
        }

        private void RemoveCurrentLongTouchObject(Int32 fingerIndex)
        {
            longTouchObjects.Remove(fingerIndex);
        }

        /// <summary>
        /// Binds the finger to the first long-touch object at the top priority under the touch
        /// start and notifies it. The binding lasts until a long-touch end or a touch-up on that
        /// finger.
        /// </summary>
        private void OnLongTouchStart(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (!SingletonMB<GameManager>.Instance.LockGameplay)
            {
                List<GestureObjectBase> list = SelectObjects(startPos, ObjectSelectType.longtouch);
                foreach (GestureObjectBase obj in list)
                {
                    LongTouchObject longTouchObj = obj as LongTouchObject;
                    if (longTouchObj)
                    {
                        AddLongTouchObject(longTouchObj, fingerIndex);
                        longTouchObj.LongTouchStart(pos, startPos);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Notifies and releases the finger's long-touch object; fingers without one are ignored.
        /// </summary>
        private void OnLongTouchEnd(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (longTouchObjects.ContainsKey(fingerIndex))
            {
                LongTouchObject obj = longTouchObjects[fingerIndex];

                obj.LongTouchEnd(pos, startPos);
                RemoveCurrentLongTouchObject(fingerIndex);
            }
        }

        /// <summary>
        /// Any zoom already running is ended first. Then the first enabled zoomable under the start
        /// point that accepts ZoomStart becomes the zoom object, and drags are blocked until the
        /// pinch ends or is cancelled.
        /// </summary>
        private void OnTouchStart2Fingers(Vector2 startPos, Vector2 pos)
        {
            //Two touches near the zoom object. Zoom must be ended.
            if (_zoomObject)
            {
                _zoomObject.ZoomEnd(startPos, pos);
            }

            List<GestureObjectBase> list = SelectObjects(startPos, GestureManager.ObjectSelectType.zoomable);
            foreach (GestureObjectBase obj in list)
            {
                ZoomableObject zoomObj = obj as ZoomableObject;
                if ((!zoomObj) || (!zoomObj.enabled))
                    continue;

                if (zoomObj.ZoomStart(startPos, pos))
                {
                    _zoomObject = zoomObj;

                    bDragEnabled = false;
                    break;
                }
            }
        }

        //Event for canceling optional zoom start
        private void OnTouchCancel2Fingers(Vector2 startPos, Vector2 pos)
        {
            // Cancel and pinch end run the same teardown: end the current zoom, clear it and allow
            // drags again.
            if (_zoomObject)
            {
                _zoomObject.ZoomEnd(startPos, pos);
            }

            _zoomObject = null;

            bDragEnabled = true;//just in case
        }

        /// <summary>
        /// Pinch deltas go only to the zoom object chosen at the two-finger start; pinches with no
        /// zoom in progress are ignored.
        /// </summary>
        private void OnPinchIn(float deltaPinch, Vector2 startPos, Vector2 pos)
        {
            if (_zoomObject)
            {
                _zoomObject.ZoomIn(deltaPinch, startPos, pos);
            }
        }

        private void OnPinchOut(float deltaPinch, Vector2 startPos, Vector2 pos)
        {
            if (_zoomObject)
            {
                _zoomObject.ZoomOut(deltaPinch, startPos, pos);
            }
        }

        private void OnPinchEnd(Vector2 startPos, Vector2 pos)
        {
            if (_zoomObject)
            {
                _zoomObject.ZoomEnd(startPos, pos);
            }

            _zoomObject = null;

            bDragEnabled = true;
        }

        /// <summary>
        /// Adds the touch id once; repeated calls do not duplicate it.
        /// </summary>
        public void CaptureTouch(int touchId)
        {
            if (!m_captured_touches.Contains(touchId))
            {
                m_captured_touches.Add(touchId);
            }
        }

        public void UncaptureTouch(int touchId)
        {
            m_captured_touches.Remove(touchId);
        }

        public bool IsTouchCaptured(int touchId)
        {
            return false;
        }

        //DropZone
        public void AddDropZone(DropZone zone)
        {
            // Duplicate zones are ignored, so each zone is tested once per drop.
            if (!dropZones.Contains(zone))
            {
                dropZones.Add(zone);
            }
        }

        public void RemoveDropZone(DropZone zone)
        {
            dropZones.Remove(zone);
        }

        //Disabled zone
        public void AddDisabledZone(GameObject zone)
        {
            if (!disableTouchZones.Contains(zone))
            {
                disableTouchZones.Add(zone);
            }
        }

        public void RemoveDisabledZone(GameObject zone)
        {
            disableTouchZones.Remove(zone);
        }

        /// <summary>
        /// Returns true as soon as any registered disabled zone is among the 2D hits of a ray cast
        /// from that zone's render camera through the touch point. A zone without a Collider2D logs
        /// an error and is still tested, and a zone with no camera for its layer can't intersect.
        /// </summary>
        private bool IsTouchInDisabledZones(Vector2 touchPosition)
        {
            bool bTouchInDisabledZone = false;

            foreach (GameObject go in disableTouchZones)
            {
                bool bIntersect = false;

                Collider2D collider = go.GetComponent<Collider2D>();
                if (!collider)
                {
                    Debug.LogError("HitTest: Collider not found, object = " + go.name);
                }

                Camera mainCam = FindObjectRenderCamera(go);
                if (mainCam)
                {
                    Ray r = mainCam.ScreenPointToRay(touchPosition);
                    RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(r);

                    foreach (RaycastHit2D hit in hits)
                    {
                        if (hit.collider.gameObject == go)
                        {
                            bIntersect = true;
                            break;
                        }
                    }
                }

                if (bIntersect)
                {
                    bTouchInDisabledZone = true;
                    break;
                }
            }

            return bTouchInDisabledZone;
        }

        //Allowed touch zone
        public void AddAllowTouchZone(GameObject zone)
        {
            if (!AllowTouchZones.Contains(zone))
            {
                AllowTouchZones.Add(zone);
            }
        }

        public void RemoveAllowTouchZone(GameObject zone)
        {
            AllowTouchZones.Remove(zone);
        }

        /// <summary>
        /// Uses the same ray test as the disabled-zone check but ORs the result over every allow
        /// zone instead of stopping at the first hit. With no zones registered it returns false,
        /// which SelectObjects ignores through its count check.
        /// </summary>
        private bool IsTouchInAllowZone(Vector2 touchPosition)
        {
            bool bTouchInAllowZone = false;

            foreach (GameObject go in AllowTouchZones)
            {
                bool bIntersect = false;

                Collider2D collider = go.GetComponent<Collider2D>();
                if (!collider)
                {
                    Debug.LogError("HitTest: Collider not found, object = " + go.name);
                }

                Camera mainCam = FindObjectRenderCamera(go);
                if (mainCam)
                {
                    Ray r = mainCam.ScreenPointToRay(touchPosition);
                    RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(r);

                    foreach (RaycastHit2D hit in hits)
                    {
                        if (hit.collider.gameObject == go)
                        {
                            bIntersect = true;
                            break;
                        }
                    }
                }

                bTouchInAllowZone = bTouchInAllowZone || bIntersect;
            }

            return bTouchInAllowZone;
        }

        //Return TRUE if the object was found in the layers of the camera [cam] 
        public static bool FindObjectCamera_TestCamera(Camera cam, GameObject go)
        {
            if (!cam)
            {
                return false;
            }

            if ((cam.targetTexture == null) && SceneManager.GetSceneName(go.transform) == SceneManager.GetSceneName(cam.transform))
            {
                return cam;
            }
            return false;
        }

        public static Camera FindObjectCamera(GameObject go)
        {
            return FindObjectRenderCamera(go);
        }

        /// <summary>
        /// Picks the first enabled camera (Camera.allCameras lists only enabled ones) whose culling
        /// mask includes the object's layer. Cameras under the object's own root transform are
        /// preferred, and any other camera is the fallback. For layer 9 the mask is 1 &lt;&lt; 9 =
        /// 512, so a camera qualifies when its cullingMask has bit 512 set. Returns null when no
        /// camera renders the layer.
        /// </summary>
        public static Camera FindObjectRenderCamera(GameObject go)
        {
            Camera cam = null;
            int camLayerMask = 1 << go.layer;
            var cameras = Camera.allCameras;
            for (int i = 0; i < cameras.Length; i++)
            {
                Camera test = cameras[i];
                if (test.transform.root != go.transform.root)
                    continue;
                if ((test.cullingMask & camLayerMask) != 0)
                {
                    cam = test;
                    break;
                }
            }

            if (!cam)
            {
                //Если не можем найти камер для работы с объектом в сцене [go],
                //то будет достаточно камеры, с аналогичным объекту слоем
                for (int i = 0; i < cameras.Length; i++)
                {
                    Camera test = cameras[i];
                    if (test.transform.root == go.transform.root)
                        continue;
                    if ((test.cullingMask & camLayerMask) != 0)
                    {
                        cam = test;
                        break;
                    }
                }
            }

            return cam;
        }

        //Looks for layers of all the cameras that exist in the scene
        public static Camera FindLayerCamera(int layer)
        {
            Camera cam = null;
            int camLayerMask = 1 << layer;
            foreach (Camera test in Camera.allCameras)
            {
                if (test != null && (test.cullingMask & camLayerMask) != 0)
                {
                    cam = test;
                    break;
                }
            }

            return cam;
        }

        /// <summary>
        /// Walks the priority-sorted list and returns the hit objects at the highest matching
        /// priority. Objects are skipped when paused (unless WorkOnPause), when blocked by allow or
        /// disabled zones (unless AllowTouchDisabledZones), when already captured, when missed by
        /// HitTest, or when not of the requested kind. For example, with sorted priorities 5, 5, 3
        /// and all three hit, the first 5 sets maxPriority and the loop stops at the 3, so both 5s
        /// are returned.
        /// </summary>
        private List<GestureObjectBase> SelectObjects(Vector2 touchPosition, ObjectSelectType selectType = ObjectSelectType.none)
        {
            List<GestureObjectBase> list = new List<GestureObjectBase>();
            bool bSelectAny = true;

            if (GestureObjects.Count > 0)
            {
                bool pause = gzApplication.IsPaused;
                bool isTouchInDisabledZone = IsTouchInDisabledZones(touchPosition);
                // True whenever at least one allow zone is registered, which makes the allow-zone
                // test apply.
                bool isListEmpty = (AllowTouchZones.Count > 0);
                bool isTouchInZone = IsTouchInAllowZone(touchPosition);

                int maxPriority = GestureObjects[0].Priority;
                for (int i = 0; i < GestureObjects.Count; ++i)
                {
                    GestureObjectBase go = GestureObjects[i];

                    bool scenePause = gzApplication.IsPause(SceneManager.GetSceneRoot(go.transform));

                    //Не учитываем, но можем захватить на паузе
                    if ((!go.WorkOnPause) && (scenePause || pause))
                        continue;

                    if (!go.AllowTouchDisabledZones)
                    {
                        //Пауза только для Allowed-only
                        if (isListEmpty && !isTouchInZone)
                            continue;

                        if (isTouchInDisabledZone)
                            continue;
                    }

                    //Не учитываем объект над которым перетаскиваем другой объект
                    if (CapturedObjects.Count > 0 && CapturedObjects.ContainsValue(go))
                        continue;

                    if (go.HitTest(touchPosition, 18f))
                    {
                        bool bCanAddObject = false;

                        switch (selectType)
                        {
                            case ObjectSelectType.zoomable:
                                if (go is ZoomableObject)
                                    bCanAddObject = true;
                                break;
                            case ObjectSelectType.dragable:
                                if ((go is DragableObject) || (go is RotateObject))
                                    bCanAddObject = true;
                                break;
                            case ObjectSelectType.longtouch:
                                if (go is LongTouchObject)
                                    bCanAddObject = true;
                                break;
                            case ObjectSelectType.none:
                                bCanAddObject = true;
                                break;
                        }

                        if (bCanAddObject)
                        {
                            // The first accepted object fixes maxPriority. Because the list is
                            // sorted in descending order, the first lower priority ends the
                            // search.
                            if (bSelectAny)
                            {
                                maxPriority = go.Priority;
                                bSelectAny = false;
                            }
                            else
                            {
                                if (go.Priority < maxPriority)
                                    break;
                            }

                            list.Add(go);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Sends ZoneOver(false) to the hovered object, if any, and forgets it, so the next Update
        /// can send ZoneOver(true) again.
        /// </summary>
        public void ResetMouseOver()
        {
            if (overZone != null)
            {
                overZone.ZoneOver(false);
                overZone = null;
            }
        }

        /// <summary>
        /// Click-click captures follow the pointer, and the top object under the pointer (mouse or
        /// gamepad cursor) becomes the over-zone: the previous one gets ZoneOver(false), the new
        /// one ZoneOver(true).
        /// </summary>
        void Update()
        {
            Drag_ClickClick();

            List<GestureObjectBase> list = SelectObjects(gzInputManager.GetMousePosition());
            GestureObjectBase over = list.Count > 0 ? list[0] : null;
            if (over != overZone)
            {
                ResetMouseOver();
                overZone = over;
                if (overZone != null)
                    overZone.ZoneOver(true);
            }
        }

        /// <summary>
        /// Sorting is deferred to LateUpdate and done at most once per frame, however many objects
        /// were added.
        /// </summary>
        void LateUpdate()
        {
            if (GestureObjectsListIsDirty)
            {
                SortObjectsByPriority();
                GestureObjectsListIsDirty = false;
            }
        }

        /// <summary>
        /// Sorts GestureObjects in place with PriorityComparer, so higher priorities come first.
        /// </summary>
        public void SortObjectsByPriority()
        {

            PriorityComparer com = new PriorityComparer();
            if (com != null)
                GestureObjects.Sort(com);
        }

        /// <summary>
        /// Force-ends every captured draggable: it restores the parent, ends the drag, frees the
        /// finger and re-enables the Renderer, UISprite and hidden cursor. No drop zones are tried.
        /// Rotatable captures are left in place.
        /// </summary>
        public void UncaptureAllObjects()
        {
            // Draggables are copied out first because RemoveCapturedObject changes
            // CapturedObjects, and changing a Dictionary while enumerating it throws.
            Dictionary<int, DragableObject> tempCapturedObjects = new Dictionary<int, DragableObject>();
            foreach (int key in CapturedObjects.Keys)
            {
                DragableObject dragObj = CapturedObjects[key] as DragableObject;
                if (dragObj)
                    tempCapturedObjects.Add(key, dragObj);
            }

            foreach (int key in tempCapturedObjects.Keys)
            {
                tempCapturedObjects[key].RestoreParent();
                tempCapturedObjects[key].DragEnd();
                RemoveCapturedObject(key);

                Renderer rend = tempCapturedObjects[key].GetComponent<Renderer>();
                if (rend)
                {
                    rend.enabled = true;
                }

                UISprite spr = tempCapturedObjects[key].GetComponent<UISprite>();
                if (spr)
                {
                    spr.enabled = true;
                }

                if (tempCapturedObjects[key].HideCursorIcon)
                {
                    PlayerCursor.SetVisible(true, tempCapturedObjects[key].gameObject);
                }
            }
        }
    }
}
