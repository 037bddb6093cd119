/*
 * On a long touch, shows a hint icon over each action in the current level that can run now and is
 * marked important or is a move, skipping actions whose needed item the player lacks. The icons
 * stay for five seconds of unpaused time, and another long touch restarts that timer without
 * rebuilding them. An executed action, a game pause, or a pause of this object's own level removes
 * them at once. Each icon's prefab is chosen by the cursor its action would use and matched by
 * name; the icon is then parented to the action's root and scaled to cancel that root's scale.
 */
using UnityEngine;
using System.Collections.Generic;
using Adv;
using PRIRATIX;

namespace TF1
{
    [RequireComponent(typeof(LongTouchObject))]
    public class boHintDisplayActiveZones : MonoBehaviour
    {
        public List<GameObject> IconsPrefabs = new List<GameObject>();

        private LongTouchObject MyLongTouchObject = null;

        private bool ActiveZonesVisible = false;
        private float timeCounter = 0;

        /// <summary>
        /// Recreated on each show and cleared on hide, so it holds only the icons of the current
        /// display.
        /// </summary>
        private List<GameObject> ActiveZonesIcons = null;

        private void Awake()
        {
            MyLongTouchObject = GetComponent<LongTouchObject>();
        }

        private void OnEnable()
        {
            MyLongTouchObject.OnLongTouchStart += HandleOnLongTouchStart;
            advActionsManager.OnActionExecute += HandleOnActionExecute;
            gzApplication.OnGamePaused += HandleOnGamePaused;
            GameManager.OnLevelPaused += HandleOnLevelPaused;
        }

        /// <summary>
        /// Must mirror OnEnable; the static events would otherwise keep calling these handlers on a
        /// disabled or destroyed component.
        /// </summary>
        private void OnDisable()
        {
            MyLongTouchObject.OnLongTouchStart -= HandleOnLongTouchStart;
            advActionsManager.OnActionExecute -= HandleOnActionExecute;
            gzApplication.OnGamePaused -= HandleOnGamePaused;
            GameManager.OnLevelPaused -= HandleOnLevelPaused;
        }

        // Use this for initialization
        private void Start()
        {
            ActiveZonesVisible = false;
        }

        // Update is called once per frame
        private void Update()
        {
            // The countdown is frozen while the application is paused, so paused time does not
            // count toward the five seconds.
            if (ActiveZonesVisible && !gzApplication.IsPaused)
            {
                timeCounter -= Time.deltaTime;
                if (timeCounter <= 0)
                {
                    HideActiveZones();
                }
            }
        }

        private void HandleOnLongTouchStart(LongTouchObject obj)
        {
            // The timer is set before the visibility check, so a repeated long touch extends the
            // display without recreating the icons.
            timeCounter = 5; // Секунд показываем иконки.
            if (!ActiveZonesVisible)
            {
                ShowActiveZones();
            }
        }

        private void HandleOnActionExecute(advAction action)
        {
            HideActiveZones();
        }

        private void HandleOnGamePaused(bool bPause)
        {
            HideActiveZones();
        }

        private void HandleOnLevelPaused(RootObject level, bool bPause)
        {
            // Only a pause of the level this object sits under hides the icons; pauses of other
            // levels are ignored.
            if (level.transform == transform.root)
            {
                HideActiveZones();
            }
        }

        private void ShowActiveZones()
        {
            // Clearing first keeps old icons from being left in the scene untracked when the list
            // is replaced below.
            if (ActiveZonesVisible)
            {
                HideActiveZones();
            }
            ActiveZonesVisible = true;
            ActiveZonesIcons = new List<GameObject>();

            // Ищем все действия, доступные в данной комнате.
            RootObject level = SingletonMB<GameManager>.Instance.GetCurrentLevel();
            advActionMB[] actions = level.GetComponentsInChildren<advActionMB>();
            foreach (advActionMB action in actions)
            {
                // Actions with no data, or that cannot run now, get no icon.
                if (action.Action == null || !action.CanExecute())
                {
                    continue;
                }

                // Показываем только действия с иконкой (т.е., которые что-то достают или что-то, что обязательно).
                if (action.Action.IsImportant == false && action.Action.bMove == false)
                {
                    continue;
                }

                // An action that uses an item gets an icon only while the player holds that item.
                if (action.Action.UseItem != null && advInventoryManager.IsPlayerHaveItem(action.Action.UseItem) == false)
                {
                    continue;
                }

                GameObject icon = ShowActiveZoneIcon(action);
                if (icon)
                {
                    ActiveZonesIcons.Add(icon);
                }
            }
        }

        /// <summary>
        /// Returns null when no cursor is found or no prefab matches it, and the caller then adds
        /// nothing.
        /// </summary>
        private GameObject ShowActiveZoneIcon(advActionMB action)
        {
            // Создаем иконку.
            GameObject icon = null;
            PRIRATIX.Cursor cursor = null;

            // Default cursors are chosen in this order: using an item, then receiving one, then
            // moving (zoom or forward), and otherwise the generic action cursor.
            if (action.DefaultCursor)
            {
                // Генерим стандартный курсор
                if (action.Action.UseItem != null)
                {
                    cursor = CursorsManager.GetCursor("ItemAction");
                }
                else if (action.Action.RecieveItem != null)
                {
                    cursor = CursorsManager.GetCursor("Take");
                }
                else if (action.Action.bMove == true)
                {
                    cursor = CursorsManager.GetCursor(action.Action.bMoveZoom ? "Zoom" : "Forward");
                }
                else
                {
                    cursor = CursorsManager.GetCursor("DefaultAction");
                }
            }
            else
            {
                // Берем курсор из прикрепленного к действию ClickableObject.
                ClickableObject myCO = action.GetComponent<ClickableObject>();
                // Without a ClickableObject the cursor stays null and no icon is made.
                if (myCO)
                {
                    cursor = myCO.Cursor;
                }
            }

            if (cursor)
            {
                GameObject prefab = GetIconPrefab(cursor);
                if (prefab == null)
                {
                    Debug.LogError("boHintDisplayActiveZones:: icon prefab not finded for cursor " + cursor.Name);
                }
                else
                {
                    icon = Instantiate(prefab) as GameObject;
                    if (icon)
                    {
                        // Устанавливаем позицию и размер.
                        Vector3 iconScale = icon.transform.localScale;
                        icon.transform.parent = action.transform.root;
                        Vector3 parentLocalScale = action.transform.root.lossyScale;
                        // Dividing by the root's world scale makes the icon's world size equal the
                        // prefab's own local scale. Example: a prefab with scale 1 under a root
                        // scaled 2 gets local scale 0.5.
                        iconScale.x /= parentLocalScale.x;
                        iconScale.y /= parentLocalScale.y;
                        iconScale.z /= parentLocalScale.z;

                        // Если экран не широкий - корректируем размер по высоте
                        if (!gzApplication.IsWideScreen())
                        {
                            // Height is rescaled against the reference height-to-width ratio
                            // 0.5625. Example: at 1024x768 the ratio is 0.75, so y is multiplied
                            // by 0.5625/0.75 = 0.75, taking a scale of 1 down to 0.75.
                            float origAspect = 0.5625f;
                            float currentAspect = (float)Screen.height / (float)Screen.width;
                            iconScale.y *= (origAspect / currentAspect);
                        }

                        icon.transform.localScale = iconScale;
                        Collider2D col = action.GetComponent<Collider2D>();
                        // The icon is centred on the action's 2D collider bounds when there is a
                        // collider, and otherwise on the action's transform position.
                        icon.transform.position = (col ? col.bounds.center : action.transform.position);
                    }
                }
            }
            return icon;
        }

        private void HideActiveZones()
        {
            // The list is null before the first show, so hiding at that point only resets the
            // flag.
            if (ActiveZonesIcons != null)
            {
                foreach (GameObject zone in ActiveZonesIcons)
                {
                    // Icons already destroyed elsewhere compare as null in Unity and are skipped.
                    if (zone)
                    {
                        GameObject.Destroy(zone);
                    }
                }
                ActiveZonesIcons.Clear();
            }

            ActiveZonesVisible = false;
        }

        /// <summary>
        /// Matches prefabs named "Icon_" plus the cursor's name; the first match wins, and null
        /// means there is no match.
        /// </summary>
        private GameObject GetIconPrefab(PRIRATIX.Cursor cursor)
        {
            GameObject result = null;
            foreach (GameObject prefab in IconsPrefabs)
            {
                if (prefab.name == "Icon_" + cursor.Name)
                {
                    result = prefab;
                    break;
                }
            }
            return result;
        }
    }
}
