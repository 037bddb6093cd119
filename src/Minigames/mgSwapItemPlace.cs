/*
 * A slot that an mgSwapItem can occupy; clicks on the slot select or unselect the item sitting in
 * it.
 */
using UnityEngine;
using PRIRATIX;

namespace Minigames
{
    public class mgSwapItemPlace : MonoBehaviour
    {
        public mgSwapItem Item;
        [Tooltip("Точка для выравнивания итема на плейсхолдере")]
        public Transform AlignPoint;

        void Awake()
        {
            if (Item)
            {
                // Saving and restoring the world position lets a pre-placed item keep its scene
                // layout while still being linked to and parented under this place.
                Vector3 savePos = Item.transform.position;
                Item.Place = this;
                Item.transform.position = savePos;
            }
        }

        private void OnEnable()
        {
            ClickableObject clickable = GetComponent<ClickableObject>();
            if (clickable)
            {
                clickable.OnClick += OnClick;
            }
        }

        private void OnDisable()
        {
            ClickableObject clickable = GetComponent<ClickableObject>();
            if (clickable)
            {
                clickable.OnClick -= OnClick;
            }
        }

        bool OnClick(ClickableObject obj)
        {
            // Returns false for an empty slot.
            if (Item)
            {
                Item.Select();
                return true;
            }
            return false;
        }
    }
}
