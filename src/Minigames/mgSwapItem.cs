/*
 * A single swappable piece that knows its correct place, tracks the place it occupies, and reports
 * clicks and drops through static events. Assigning Place links the place back to the item,
 * reparents and aligns it, re-evaluates completion and refreshes the placed effect. Selection is
 * shown by halving the sprite's alpha and is broadcast through static select and unselect events,
 * which the swap controller uses to pair two picks. IsActive toggles the item and its drag
 * component and raises a per-instance activation event.
 */
using UnityEngine;
using PRIRATIX;

namespace Minigames
{
    public class mgSwapItem : MonoBehaviour
    {
        public delegate void SelectHandler(mgSwapItem item);
        public delegate void UnselectHandler(mgSwapItem item);
        public delegate bool DropHandler(mgSwapItem item, mgSwapItemPlace place);
        public delegate void ActivateHandler();

        [Tooltip("Целевое (правильное) место, на которое нужно поместить итем")]
        public mgSwapItemPlace TargetPlace;

        [Tooltip("Эффект при установке итема на правильное место")]
        public gzEffect ItemPlacedEffect;
        gzEffect PlacedEffectCreated;

        [Tooltip("Точка для выравнивания итема на плейсхолдере")]
        public Transform AlignPoint;

        [Tooltip("Если стоит отметка - свапать можно всегда, иначе - свапать можно только до установки на правильное место")]
        public bool AllowSwapAlways = true;

        public event ActivateHandler OnItemActivate;
        bool _IsActive = true;

        /// <summary>
        /// Stays null until a place assigns itself or a controller sets one.
        /// </summary>
        mgSwapItemPlace _place = null;
        bool _IsLocked = false;
        bool _IsSelected = false;
        bool _IsCompleted = false;
        Vector3 _dragStartPos = default(Vector3);

        public static event DropHandler OnItemDropped;
        public static event SelectHandler OnItemSelected;
        public static event UnselectHandler OnItemUnselected;

        public mgSwapItemPlace Place
        {
            get
            {
                return _place;
            }
            set
            {
                // The setter needs a non-null place. The previous place keeps its Item reference:
                // SwapItems overwrites both slots, and the empty-place drop clears the old slot
                // itself.
                _place = value;
                _place.Item = this;
                // With worldPositionStays false the local offset is kept, so the item lands at the
                // same offset under the new place.
                transform.SetParent(_place.transform, false);
                if (AlignPoint && _place.AlignPoint)
                {
                    // Then shifts the item in world space so its align point meets the place's
                    // align point; a 0.2 unit gap moves the item by 0.2.
                    transform.Translate(_place.AlignPoint.position - AlignPoint.position, Space.World);
                }
                OnPlaceChanged();
            }
        }

        public bool IsLocked
        {
            get
            {
                return _IsLocked;
            }
            set
            {
                _IsLocked = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                _IsActive = value;
                DragableObject dragable = GetComponent<DragableObject>();
                if (dragable)
                {
                    dragable.enabled = _IsActive;
                }
                // Disabling this component also runs OnDisable, which unhooks the drag callbacks.
                this.enabled = _IsActive;
                if (OnItemActivate != null)
                {
                    OnItemActivate();
                }
            }
        }

        public Vector3 DragStartPos
        {
            get
            {
                return _dragStartPos;
            }
            set
            {
                _dragStartPos = value;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return _IsCompleted;
            }
        }

        private void OnEnable()
        {
            DragableObject dragable = GetComponent<DragableObject>();
            if ( dragable )
            {
                dragable.OnDragStart += OnDragStart;
                dragable.OnDrop += OnDrop;
            }
        }

        private void OnDisable()
        {
            DragableObject dragable = GetComponent<DragableObject>();
            if (dragable)
            {
                dragable.OnDragStart -= OnDragStart;
                dragable.OnDrop -= OnDrop;
            }
        }

        void OnDragStart(DragableObject obj)
        {
            // Remembered so the controller can restore the pre-drag position before moving the
            // item to a new place.
            DragStartPos = this.transform.position;
        }

        bool OnDrop(DragableObject obj, DropZone zone)
        {
            bool bResult = false;
            mgSwapItemPlace dropPlace = zone.GetComponent<mgSwapItemPlace>();
            // The drop fails when the zone has no mgSwapItemPlace or nothing listens for drops.
            if (dropPlace && OnItemDropped != null)
            {
                bResult = OnItemDropped(this, dropPlace);
            }
            if (bResult)
            {
                // On success, the drag component is told not to send the item back, because the
                // listener has already repositioned it.
                obj.ReturnBackOnce = false;
            }
            return bResult;
        }

        protected void Awake()
        {
            if (TargetPlace == null)
            {
                Debug.LogError("TargetPlace == null in object !" + gameObject.name);
            }
        }

        public bool CheckCompleted()
        {
            // The item is completed when it sits on TargetPlace. With AllowSwapAlways off,
            // reaching the target deactivates the item.
            _IsCompleted = TargetPlace == Place;
            // The _IsActive guard avoids raising the activation event again on every re-check.
            if ( _IsCompleted && !AllowSwapAlways && _IsActive )
            {
                IsActive = false;
            }
            return _IsCompleted;
        }

        void ItemSelectEffect()
        {
            tk2dSprite tk = this.GetComponent<tk2dSprite>();
            if (tk)
            {
                Color col = tk.color;
                // Selected items are drawn at half alpha.
                col.a = _IsSelected ? 0.5f : 1.0f;
                tk.color = col;
            }
        }

        public void SetSelected(bool selected)
        {
            _IsSelected = selected;
            ItemSelectEffect();
            if (_IsSelected)
            {
                if (OnItemSelected != null)
                {
                    OnItemSelected(this);
                }
            }
            else
            {
                if (OnItemUnselected != null)
                {
                    OnItemUnselected(this);
                }
            }
        }

        /// <summary>
        /// Toggles selection, so a second click on the selected item unselects it. Inactive or
        /// locked items ignore the call.
        /// </summary>
        public void Select()
        {
            if (_IsActive && !_IsLocked)
            {
                SetSelected(!_IsSelected);
            }
        }

        public gzEffect ShowEffect(gzEffect EffectPrefub)
        {
            if (EffectPrefub != null)
            {
                return gzEffect.InstantiateEffect(EffectPrefub, transform, true, true);
            }
            return null;
        }

        public void OnPlaced()
        {
            PlacedEffectCreated = ShowEffect(ItemPlacedEffect);
        }

        /// <summary>
        /// Removes any earlier placed effect and creates a new one only while completed, so moving
        /// off the target clears the effect.
        /// </summary>
        public void OnPlaceChanged()
        {
            CheckCompleted();
            if (PlacedEffectCreated != null)
            {
                Destroy(PlacedEffectCreated.gameObject);
            }
            if ( IsCompleted )
            {
                OnPlaced();
            }
        }
    }
}
