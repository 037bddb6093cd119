/*
 * Back button and back-zone handling for gameplay levels. The checkbox saves a global profile flag
 * and broadcasts onStateChange. boBackZoneDisabler collects the clickable objects whose cursor is
 * named "Back" in each activated level, and while the flag is off it moves them to y = mYoffset,
 * restoring their recorded positions when the flag turns on. boBackButton clicks the first enabled
 * zone in that list and, while the flag is off, makes itself the hint effect's move-back target.
 * While no boBackButton exists, UpdateState leaves every zone where it is.
 */
using UnityEngine;
using System.Collections.Generic;
using ZENNOTO;

namespace ZENNOTO
{
    public class boBackButton : PRIRATIX.ButtonBase
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; boBackZoneDisabler.UpdateState returns early
        /// while it is null.
        /// </summary>
        private static boBackButton mInstance = null;
        private boBackZoneDisabler mBackZone = null;
        public string BackCursorName = "Back";

        public static boBackButton GetInstance()
        {
            return mInstance;
        }

        void Awake()
        {
            mInstance = this;

            // Flag on keeps the zones in place, so the move-back target is cleared; flag off hides
            // them, so this button becomes the target.
            bool bAllowClick = boCheckboxBackZoneDisabler.ReadStartVarState();
            Adv.advHintEffect.SetOnMoveBackTarget(bAllowClick ? null : gameObject);

            boCheckboxBackZoneDisabler.onStateChange += HandleonStateChange;
        }

        void OnDestroy()
        {
            boCheckboxBackZoneDisabler.onStateChange -= HandleonStateChange;

            Adv.advHintEffect.SetOnMoveBackTarget(null);

            // Passing reset true returns every recorded zone to its start position, and this must
            // happen before mInstance is cleared, because UpdateState does nothing once no
            // instance exists.
            if (mBackZone != null)
            {
                mBackZone.UpdateState(true);
            }

            mInstance = null;
        }

        // Use this for initialization
        void Start ()
        {
            // The controller comes from the gameplay menu manager; UpdateState applies the current
            // flag to any zones it already holds.
            mBackZone = PRIRATIX.SingletonMB<Adv.advGameplayMenuManager>.Instance.GetZoneController();

            if (mBackZone)
            {
                mBackZone.UpdateState();
            }
        }

        void HandleonStateChange(bool active)
        {
            Adv.advHintEffect.SetOnMoveBackTarget(active ? null : gameObject);
        }

        protected override void OnClick()
        {
            if (PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay)
            {
                return;
            }

            // With a zone list already collected, the click goes to its first enabled zone. With
            // no list, the scene is searched, the result is stored on the controller and then
            // clicked. Without a controller, FindZoneOver searches but clicks nothing.
            if (mBackZone != null)
            {
                if (mBackZone.GetBackZones() != null)
                {
                    FindAllowClickInZones(mBackZone.GetBackZones());
                }
                else
                {
                    FindZoneOver();
                }
            }
            else
            {
                FindZoneOver();
            }
        }

        void FindAllowClickInZones(List<boBackZoneDisabler.BackZone> backZones)
        {
            if (backZones == null)
            {
                return;
            }

            // Only the first zone whose ClickableObject is present and enabled is clicked; an
            // empty list, or one with no enabled zone, does nothing.
            foreach (var bz in backZones)
            {
                if (bz.click != null && bz.click.enabled)
                {
                    bz.click.Click();

                    return;
                }
            }
        }

        void FindZoneOver()
        {
            // No array is passed, so every ClickableObject found in the scene is searched, not
            // only those in the current level.
            List<PRIRATIX.ClickableObject> backZones = boBackZoneDisabler.FindBackZones(BackCursorName);

            if (mBackZone)
            {
                mBackZone.SetBackZones(backZones);
                FindAllowClickInZones(mBackZone.GetBackZones());
            }
        }
    }


    public partial class boBackZoneDisabler : MonoBehaviour
    {
        public class BackZone
        {
            public PRIRATIX.ClickableObject click = null;
            public Vector3 startPos;
        }

        /// <summary>
        /// Y coordinate a hidden zone is moved to; SetBackZones also compares against it to spot a
        /// zone that is already hidden.
        /// </summary>
        private const float mYoffset = 99999;
        private bool bStateActive = false;
        private List<BackZone> mBackZones = null;
        private string BackCursorName = "Back";

        void SetNewState(bool b)
        {
            bStateActive = b;
        }

        public void SetBackZones(List<PRIRATIX.ClickableObject> clickZones)
        {
            List<BackZone> oldZones = mBackZones;
            mBackZones = new List<BackZone>();

            foreach (PRIRATIX.ClickableObject cz in clickZones)
            {
                BackZone bz = new BackZone();
                bz.click = cz;
                bz.startPos = cz.transform.position;

                // A zone already moved off screen keeps the start position recorded before it was moved.
                if (oldZones != null && cz.transform.position.y == mYoffset)
                {
                    BackZone old = oldZones.Find(o => o.click == cz);
                    if (old != null)
                    {
                        bz.startPos = old.startPos;
                    }
                }

                mBackZones.Add(bz);
            }

            // The new list is applied at once, so its zones hide or show to match the current
            // flag.
            UpdateState();
        }

        public List<BackZone> GetBackZones()
        {
            return mBackZones;
        }

        public void UpdateState(bool reset = false)
        {
            if (boBackButton.GetInstance() == null || mBackZones == null)
            {
                return;
            }

            foreach (BackZone bz in mBackZones)
            {
                PRIRATIX.ClickableObject click = bz.click;
                if (click)
                {
                    // reset restores positions whatever the flag is; otherwise flag on restores
                    // them, and flag off keeps x and z but sets y to mYoffset. A destroyed
                    // ClickableObject fails the check above and is skipped.
                    if (this.bStateActive || reset)
                    {
                        click.transform.position = bz.startPos;
                    }

                    else if (this.bStateActive == false)
                    {
                        click.transform.position = new Vector3(click.transform.position.x,
                        mYoffset,
                        click.transform.position.z);
                    }
                }
            }
        }

        void Awake()
        {
            // The saved flag is read before the current level is scanned, so zones found there are
            // hidden or shown to match it straight away.
            SetNewState(ZENNOTO.boCheckboxBackZoneDisabler.ReadStartVarState());

            PRIRATIX.RootObject lObject = PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetCurrentLevel();
            if (lObject != null)
            {
                HandleOnLevelActivated(lObject, false);
            }

            boCheckboxBackZoneDisabler.onStateChange += HandleonStateChange;
            PRIRATIX.GameManager.OnLevelActivated += HandleOnLevelActivated;

            Adv.advHintEffect.SetBackDelegate(sd);
        }

        void OnDestroy()
        {
            boCheckboxBackZoneDisabler.onStateChange -= HandleonStateChange;
            PRIRATIX.GameManager.OnLevelActivated -= HandleOnLevelActivated;
        }

        public static List<PRIRATIX.ClickableObject> FindBackZones(string _backCursorName, PRIRATIX.ClickableObject[] arrayToFind = null)
        {
            // With no array, every active ClickableObject in the scene is searched;
            // HandleOnLevelActivated passes the level's own children to limit the search to that
            // level.
            PRIRATIX.ClickableObject[] click = arrayToFind == null ? (PRIRATIX.ClickableObject[])FindObjectsOfType(typeof(PRIRATIX.ClickableObject)) : arrayToFind;
            List<PRIRATIX.ClickableObject> backZones = new List<PRIRATIX.ClickableObject>();

            foreach (PRIRATIX.ClickableObject cl in click)
            {
                // Objects without a cursor are skipped, and the cursor name must match exactly.
                if (cl.Cursor &&
                    cl.Cursor.Name == _backCursorName)
                {
                    backZones.Add(cl);
                }
            }

            return backZones;
        }

        void HandleOnLevelActivated(PRIRATIX.RootObject level, bool bZoom)
        {
            // A zoom activation keeps the current list; only a non-zoom activation of a non-null
            // level rescans and replaces it.
            if (!bZoom && level)
            {
                PRIRATIX.ClickableObject[] click = level.GetComponentsInChildren<PRIRATIX.ClickableObject>();
                SetBackZones(FindBackZones(BackCursorName, click));
            }
        }

        void HandleonStateChange(bool b)
        {
            // Raised by the checkbox; the new flag is applied to the current list at once.
            SetNewState(b);
            UpdateState();
        }
    }

    [RequireComponent(typeof(UIToggle))]
    public class boCheckboxBackZoneDisabler : PRIRATIX.ButtonBase
    {
        private UIToggle toggle;
        public delegate void StateChange(bool b);
        /// <summary>
        /// Global profile key holding the flag; when the key is absent, ReadStartVarState reports
        /// false.
        /// </summary>
        private static string BACKZONEDISABLER_VAR = "backzonedisabler_check";

        public static event StateChange onStateChange;
        private bool mCheckBoxState = false;

        /// <summary>
        /// Returns the saved flag, or false when it has never been saved; the back button, the zone
        /// controller and the checkbox all take their starting state from it.
        /// </summary>
        public static bool ReadStartVarState()
        {
            if (PRIRATIX.Profile.IsGlobalVarExist(BACKZONEDISABLER_VAR, true))
            {
                return PRIRATIX.Profile.LoadGlobalVar<bool>(BACKZONEDISABLER_VAR, true);
            }

            return false;
        }

        void Awake ()
        {
            mCheckBoxState = ReadStartVarState();
        }

        void Start ()
        {
            toggle = GetComponentInChildren<UIToggle>();

            if (toggle)
            {
                toggle.value = mCheckBoxState;
            }
        }

        public void SetOn(bool bOn)
        {
            // The value is saved to the profile, then sent to every subscriber: each boBackButton
            // updates its move-back target and each boBackZoneDisabler moves its zones.
            mCheckBoxState = bOn;

            PRIRATIX.Profile.SaveGlobalVar(BACKZONEDISABLER_VAR, bOn, true);
            if (onStateChange != null)
            {
                onStateChange(bOn);
            }
        }

        protected override void OnClick()
        {
            // Forwards the toggle's current value; if Start found no toggle, clicks change
            // nothing.
            if (toggle)
            {
                SetOn(toggle.value);
            }
        }
    }
}
