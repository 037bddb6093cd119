/*
 * Forwards clicks on a set of rotation buttons to one mgRotationItem, using each button's
 * direction. The item receives a back reference to this place in Awake. Click handlers are
 * attached on enable and removed on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;

namespace Minigames
{
    public class mgRotationItemPlace : MonoBehaviour
    {
        public mgRotationItem Item;
        public List<mgRotationButton> RotateButtons = new List<mgRotationButton>();

        void Awake()
        {
            if (Item)
            {
                Item.SetPlace(this);
            }
        }

        void OnEnable()
        {
            foreach ( mgRotationButton btn in RotateButtons )
            {
                ClickableObject clickable = btn.GetComponent<ClickableObject>();
                clickable.OnClick += OnClick;
            }
        }

        void OnDisable()
        {
            foreach (mgRotationButton btn in RotateButtons)
            {
                ClickableObject clickable = btn.GetComponent<ClickableObject>();
                clickable.OnClick -= OnClick;
            }
        }

        /// <summary>
        /// Returns true only when an item is assigned. Every button in RotateButtons must carry an
        /// mgRotationButton, because its direction is read without a check.
        /// </summary>
        bool OnClick(ClickableObject obj)
        {
            if (Item)
            {
                mgRotationButton button = obj.GetComponent<mgRotationButton>();
                Item.RotateByDirection(button.direction);
                return true;
            }
            return false;
        }
    }
}
