/*
 * Builds a direction icon for a gamepad button whose action is a move or a zoom move, and hands it
 * to the scene's icon parent for placement. An action that can run now and needs no item gets a
 * copy of this icon. An action that has never executed but cannot run now, or needs an item, gets
 * a copy of the lock prefab. In any other case, or when the button has no action or no parent
 * exists, nothing is created and null is returned.
 */
using UnityEngine;
using PRIRATIX;
using Adv;

namespace ZENNOTO
{
    public class boRewiredMoveIcon : GamepadButtonIcon
    {
        /// <summary>
        /// Вид иконки (1 - влево, 2 - вправо, 3 - вверх, 4 - вниз.
        /// </summary>
        [Tooltip("Вид иконки (1 - влево, 2 - вправо, 3 - вверх, 4 - вниз.")]
        public int IconKind;

        /// <summary>
        /// Замочек, который отображается вместо стрелки, если переход еще не разблокировали.
        /// </summary>
        [Tooltip("Замочек, который отображается вместо стрелки, если переход еще не разблокировали.")]
        public boRewiredMoveIcon LockPrefab;

        private bool _isLock = false;

        public boRewiredMoveIcon()
        {

        }

        public bool IsLock
        {
            get 
            {
                return _isLock;
            }
            set 
            {
                _isLock = value;
            }
        }

        public override GamepadButtonIcon Create(GamepadButtonBase button, string buttonName, bool bHold)
        {
            boRewiredMoveIcon result = null;

            if (button.ActionMB && button.ActionMB.Action)
            {
                if (button.ActionMB.Action.bMove == true || button.ActionMB.Action.bMoveZoom == true)
                {
                    boRewiredMoveIconParent parent = FindObjectOfType<boRewiredMoveIconParent>();
                    if (parent)
                    {
                        bool locked = false;
                        if (button.ActionMB.Action.CanExecute() && button.ActionMB.Action.UseItem == null)
                        {
                            result = Instantiate(this) as boRewiredMoveIcon;
                        }
                        else if (button.ActionMB.Action.GetExecuted() == false)
                        {
                            result = Instantiate(LockPrefab) as boRewiredMoveIcon;
                            locked = true;
                        }
                        if (result != null)
                        {
                            result.IsLock = locked;
                            // The copy takes this template's direction, overriding the lock
                            // prefab's own value; the lock flag is set before AddIcon because
                            // placement reads it.
                            result.IconKind = IconKind;
                            parent.AddIcon(result);
                        }
                    }
                }
            }

            return result;
        }
    }
}
