/*
 * Adds gamepad control to a swap item. While the cursor zone is over the item, a take press
 * selects it; a put release selects the second item, which makes the controller swap. Hovering
 * shows a take or put icon depending on whether the controller already holds a selection.
 * Mouse-over state is reset whenever a swap starts, an item finishes moving or this item's
 * activation changes. The hover zone is either OverZone, shown only while a gamepad is active, or
 * the item's own DragableObject.
 */
using UnityEngine;
using PRIRATIX;
using Rewired;

namespace Minigames
{
    [RequireComponent(typeof(mgSwapItem))]
    public class mgSwapItem_Gamepad : MonoBehaviour
    {
        [Tooltip("Имя экшена - взять итема.")]
        public string TakeActionName = string.Empty;

        [Tooltip("Имя экшена - положить итем.")]
        public string PutActionName = string.Empty;

        [Tooltip("Префаб иконки - взять итем, которая будет отображаться при наведении на итем.")]
        public GamepadZoneIcon TakeIconPrefab;
        [Tooltip("Префаб иконки - положить итем, которая будет отображаться при наведении на итем.")]
        public GamepadZoneIcon PutIconPrefab;

        [Tooltip("Доп. зона, при наведении мышки на которую будет срабатывать наведение на данный итем. Если не указано - используется DragableObject у данного объекта.")]
        public GestureObjectBase OverZone;
        [Tooltip("Контроллер, управляющий свапом.")]
        public mgSwapController SwapController;

        bool IsOver = false;
        GamepadZoneIcon OverIcon = null;
        DragableObject MyDragable = null;
        mgSwapItem MySwapItem = null;

        void Awake()
        {
            // Both are looked up once. OnEnable uses MyDragable directly when OverZone is unset,
            // so the object then needs a DragableObject.
            MyDragable = GetComponent<DragableObject>();
            MySwapItem = GetComponent<mgSwapItem>();
        }

        private void OnEnable()
        {
            if (OverZone)
            {
                OverZone.OnZoneOver += OnGamepadOver;
            }
            else
            {
                MyDragable.OnZoneOver += OnGamepadOver;
            }
            MySwapItem.OnItemActivate += HandleOnItemActivate;
            // These static controller events fire for swaps in any controller, so every gamepad
            // item resets hover on each swap.
            mgSwapController.OnItemsSwapStart += HandleOnItemsSwapStart;
            mgSwapController.OnItemSwaped += HandleOnItemSwaped;
            if (TakeActionName != null)
            {
                GamepadManager.AddInputEventDelegate_ButtonPress(TakeActionName, OnTake);
            }
            if (PutActionName != null)
            {
                GamepadManager.AddInputEventDelegate_ButtonRelease(PutActionName, OnPut);
            }
        }

        private void OnDisable()
        {
            if (OverZone)
            {
                OverZone.OnZoneOver -= OnGamepadOver;
            }
            else
            {
                MyDragable.OnZoneOver -= OnGamepadOver;
            }
            MySwapItem.OnItemActivate -= HandleOnItemActivate;
            mgSwapController.OnItemsSwapStart -= HandleOnItemsSwapStart;
            mgSwapController.OnItemSwaped -= HandleOnItemSwaped;
            if (TakeActionName != null)
            {
                GamepadManager.RemoveInputEventDelegate_ButtonPress(TakeActionName, OnTake);
            }
            if (PutActionName != null)
            {
                GamepadManager.RemoveInputEventDelegate_ButtonRelease(PutActionName, OnPut);
            }
        }

        void HandleOnItemActivate()
        {
            GestureManager.Instance.ResetMouseOver();
        }

        private void Start()
        {
            if (OverZone)
            {
                OverZone.gameObject.SetActive(GamepadManager.Instance.IsGamepadEnabled);
            }
            // Subscribed in Start and removed in OnDestroy, unlike the other handlers, so OverZone
            // follows gamepad activation even while this component is disabled.
            GamepadManager.OnActivate += OnGamepadActivate;
        }

        void OnDestroy()
        {
            GamepadManager.OnActivate -= OnGamepadActivate;
        }

        void OnGamepadActivate(bool bActive)
        {
            if (OverZone)
            {
                OverZone.gameObject.SetActive(bActive);
            }
        }

        bool OnGamepadOver(GestureObjectBase obj, bool bOver)
        {
            bool bResult = false;
            // Any previous icon is removed on every hover change, so leaving the item clears its
            // icon.
            if (OverIcon)
            {
                DestroyObject(OverIcon.gameObject);
            }
            // Icons appear, and the result is true, only with a gamepad enabled on an unlocked,
            // active item.
            if (GamepadManager.Instance.IsGamepadEnabled && !MySwapItem.IsLocked && MySwapItem.IsActive)
            {
                if ( bOver )
                {
                    if (SwapController == null)
                    {
                        Debug.LogError("mgSwapItem_Gamepad:: OnTake: SwapController == null");
                    }
                    else if (SwapController.SelectedItem == null)
                    {
                        if (TakeIconPrefab)
                        {
                            OverIcon = GamepadZoneIcon.Create(TakeIconPrefab, transform.parent, transform.position);
                        }
                    }
                    else
                    {
                        if (PutIconPrefab)
                        {
                            OverIcon = GamepadZoneIcon.Create(PutIconPrefab, transform.parent, transform.position);
                        }
                    }
                }
                bResult = true;
            }
            // IsOver records the raw hover even for a locked or inactive item; Select itself
            // ignores such items.
            IsOver = bOver;
            return bResult;
        }

        void OnTake(InputActionEventData obj)
        {
            if (IsOver)
            {
                if (SwapController == null)
                {
                    Debug.LogError("mgSwapItem_Gamepad:: OnTake: SwapController == null");
                }
                else if (SwapController.SelectedItem == null)
                {
                    // Selecting raises the static select event, which the controller stores as the
                    // held item. The repeated hover call then replaces the take icon with a put
                    // icon.
                    MySwapItem.Select();
                    OnGamepadOver( (OverZone ? OverZone : MyDragable), true);
                }
            }
        }

        void OnPut(InputActionEventData obj)
        {
            if (IsOver)
            {
                if (SwapController == null)
                {
                    Debug.LogError("mgSwapItem_Gamepad:: OnTake: SwapController == null");
                }
                else if (SwapController.SelectedItem != null)
                {
                    // With an item already held, selecting this one makes the controller swap the
                    // two, or clears the selection if this is the held item.
                    MySwapItem.Select();
                    OnGamepadOver((OverZone ? OverZone : MyDragable), true);
                }
            }
        }

        /// <summary>
        /// Items change position under the cursor during a swap, so the gesture manager's
        /// mouse-over state is reset at swap start and after each item's move.
        /// </summary>
        void HandleOnItemsSwapStart(mgSwapItem item1, mgSwapItem item2)
        {
            PRIRATIX.GestureManager.Instance.ResetMouseOver();
        }

        void HandleOnItemSwaped(mgSwapItem item1)
        {
            PRIRATIX.GestureManager.Instance.ResetMouseOver();
        }
    }
}
