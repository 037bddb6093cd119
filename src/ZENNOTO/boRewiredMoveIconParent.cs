/*
 * Collects direction icons and decides which are visible, keeping at most one per direction.
 * AddIcon parents each icon here, places a locked icon at its direction's configured position and
 * an unlocked one at the origin, and schedules a check for the next frame, when the icon's
 * ToDestroy flag can be read. The check drops icons that are gone or marked for destruction, keeps
 * the first unlocked and the first locked icon for each direction, and hides all the others. A
 * lock is shown only when its direction has no unlocked icon.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZENNOTO
{
    public class boRewiredMoveIconParent : MonoBehaviour
    {
        /// <summary>
        /// Локальная позиция для иконки - влево.
        /// </summary>
        [Tooltip("Локальная позиция для иконки - влево.")]
        public Vector3 PosLeft = new Vector3(0, 0, 0);
        /// <summary>
        /// Локальная позиция для иконки - вправо.
        /// </summary>
        [Tooltip("Локальная позиция для иконки - вправо.")]
        public Vector3 PosRight = new Vector3(0, 0, 0);
        /// <summary>
        /// Локальная позиция для иконки - вверх.
        /// </summary>
        [Tooltip("Локальная позиция для иконки - вверх.")]
        public Vector3 PosUp = new Vector3(0, 0, 0);
        /// <summary>
        /// Локальная позиция для иконки - вниз.
        /// </summary>
        [Tooltip("Локальная позиция для иконки - вниз.")]
        public Vector3 PosDown = new Vector3(0, 0, 0);

        /// <summary>
        /// Cached in Awake and used by AddIcon, so icons must not be added before this object has
        /// woken.
        /// </summary>
        private Transform MyTransform = null;

        private List<boRewiredMoveIcon> icons = new List<boRewiredMoveIcon>();

        /// <summary>
        /// Several AddIcon calls in one frame share a single check on the next Update.
        /// </summary>
        private bool CheckIconsOnNextFrame = false;

        private void Awake()
        {
            MyTransform = transform;
        }

        // Use this for initialization
        private void Start()
        {
        }

        public void AddIcon(boRewiredMoveIcon icon)
        {
            // Passing false keeps the icon's local values, so the local position set next is
            // relative to this object.
            icon.transform.SetParent(MyTransform, false);

            // Unlocked icons sit at the origin and locked ones at their direction's offset; a kind
            // outside 1 to 4 keeps whatever local position it had.
            if (icon.IconKind == 1)
                icon.transform.localPosition = icon.IsLock ? PosLeft : new Vector3(0, 0, 0);
            else if (icon.IconKind == 2)
                icon.transform.localPosition = icon.IsLock ? PosRight : new Vector3(0, 0, 0);
            else if (icon.IconKind == 3)
                icon.transform.localPosition = icon.IsLock ? PosUp : new Vector3(0, 0, 0);
            else if (icon.IconKind == 4)
                icon.transform.localPosition = icon.IsLock ? PosDown : new Vector3(0, 0, 0);

            icons.Add(icon);

            // На следующий от создания иконки кадр можно будет узнать ToDestroy.
            CheckIconsOnNextFrame = true;
        }

        private void Update()
        {
            if (CheckIconsOnNextFrame)
            {
                CheckIcons();
                CheckIconsOnNextFrame = false;
            }
        }

        private void CheckIcons()
        {
            boRewiredMoveIcon Left = null;
            boRewiredMoveIcon LeftLock = null;
            boRewiredMoveIcon Right = null;
            boRewiredMoveIcon RightLock = null;
            boRewiredMoveIcon Up = null;
            boRewiredMoveIcon UpLock = null;
            boRewiredMoveIcon Down = null;
            boRewiredMoveIcon DownLock = null;

            for (int i = 0; i < icons.Count; i++)
            {
                // Destroyed icons compare as null in Unity, so both destroyed and flagged icons
                // are removed from the list for good.
                if (icons[i] == null || icons[i].ToDestroy)
                {
                    icons.RemoveAt(i);
                    // Stepping back keeps the icon that shifts into this index from being skipped.
                    i--;
                    continue;
                }

                // Each slot takes the first matching icon in list order, which is the earliest
                // added; continue keeps the winner from falling through to the hide below.
                if (icons[i].IconKind == 1)
                {
                    if (icons[i].IsLock == false)
                    {
                        if (Left == null)
                        {
                            Left = icons[i];
                            continue;
                        }
                    }
                    else
                    {
                        if (LeftLock == null)
                        {
                            LeftLock = icons[i];
                            continue;
                        }
                    }
                }
                if (icons[i].IconKind == 2)
                {
                    if (icons[i].IsLock == false)
                    {
                        if (Right == null)
                        {
                            Right = icons[i];
                            continue;
                        }
                    }
                    else
                    {
                        if (RightLock == null)
                        {
                            RightLock = icons[i];
                            continue;
                        }
                    }
                }
                if (icons[i].IconKind == 3)
                {
                    if (icons[i].IsLock == false)
                    {
                        if (Up == null)
                        {
                            Up = icons[i];
                            continue;
                        }
                    }
                    else
                    {
                        if (UpLock == null)
                        {
                            UpLock = icons[i];
                            continue;
                        }
                    }
                }
                if (icons[i].IconKind == 4)
                {
                    if (icons[i].IsLock == false)
                    {
                        if (Down == null)
                        {
                            Down = icons[i];
                            continue;
                        }
                    }
                    else
                    {
                        if (DownLock == null)
                        {
                            DownLock = icons[i];
                            continue;
                        }
                    }
                }

                // Reached by icons that lost their slot, such as a second unlocked left icon, and
                // by kinds outside 1 to 4; they are hidden but stay in the list.
                icons[i].gameObject.SetActive(false);
            }

            // Winners are re-enabled because an earlier check may have hidden them while another
            // icon held the slot.
            if (Left)
                Left.gameObject.SetActive(true);
            // An unlocked icon beats the lock for the same direction. Example: with both an
            // unlocked and a locked left icon, the arrow shows and the lock is hidden; with only
            // the lock, the lock shows.
            if (LeftLock)
                LeftLock.gameObject.SetActive(Left ? false : true);

            if (Right)
                Right.gameObject.SetActive(true);
            if (RightLock)
                RightLock.gameObject.SetActive(Right ? false : true);

            if (Up)
                Up.gameObject.SetActive(true);
            if (UpLock)
                UpLock.gameObject.SetActive(Up ? false : true);

            if (Down)
                Down.gameObject.SetActive(true);
            if (DownLock)
                DownLock.gameObject.SetActive(Down ? false : true);
        }
    }
}
