/*
 * Charging hint button whose click asks each hidden-object controller in the scene for a hint and
 * falls back to the map hint when none starts one. It listens to difficulty, cheat and
 * hint-broadcast events. Difficulty and cheat changes save the charge state and then reinitialise
 * it. A hint fired elsewhere also runs the base charge click for qualifying targets. Charge time
 * comes from a per-difficulty list, or is forced to one second by the Debug cheat, and on Expert
 * the charge is neither run nor saved.
 */
using PRIRATIX;
using System.Collections.Generic;

namespace Adv
{
    public class advHintButton : PRIRATIX.ButtonCharge
    {
        /// <summary>
        /// Difficulty cached at enable and on change; Save checks this copy rather than asking
        /// GameManager, so during a change the outgoing difficulty decides whether saving happens.
        /// </summary>
        protected PRIRATIX.GameManager.GameDifficulty CurrentDifficulty;

        /// <summary>
        /// Charge seconds indexed by the integer value of GameDifficulty.
        /// </summary>
        public List<int> DifficultyChargeTimeInSeconds = new List<int>();

        private void OnEnable()
        {
            base.OnEnable();

            PRIRATIX.GameManager.OnDifficultyChanged += OnDifficultyChanged;

            PRIRATIX.CheatsManager.OnCheat += OnCheat;

            advMap.OnHint += OnHint;

            advHOControllerBase.OnHintBroadcast += OnHint;

            CurrentDifficulty = PRIRATIX.GameManager.Instance.GetDifficulty();
        }

        private void OnDisable()
        {
            base.OnDisable();

            PRIRATIX.GameManager.OnDifficultyChanged -= OnDifficultyChanged;

            PRIRATIX.CheatsManager.OnCheat -= OnCheat;

            advMap.OnHint -= OnHint;

            advHOControllerBase.OnHintBroadcast -= OnHint;
        }

        void OnCheat(string name, bool bOn)
        {
            Save();
            Initialize();
        }

        void OnDifficultyChanged(PRIRATIX.GameManager.GameDifficulty newDifficulty, PRIRATIX.GameManager.GameDifficulty oldDifficulty)
        {
            // Saving before CurrentDifficulty is updated stores state under the old difficulty's
            // rule; for example, leaving Expert saves nothing.
            Save();
            CurrentDifficulty = newDifficulty;
            Initialize();
        }

        public override void Initialize()
        {
            SetupButtonCharge();

            // On Expert the charge is never started; coroutines are stopped after Disable so neither
            // a running charge nor Disable's own step to Charge can re-enable the button.
            if (PRIRATIX.GameManager.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
            {
                base.Initialize();
            }
            else
            {
                SetState(ButtonChargeStates.Disable);
                CoroutineManager.Instance.StopClassCoroutines(this);
                StopAllCoroutines();
            }
        }

		void SetupButtonCharge()
		{
            if(CheatsManager.Instance.GetCheatOn("Debug"))
            {
                ChargeTimeInSeconds = 1;
            }
            else
            {
                int diff = (int)PRIRATIX.GameManager.Instance.GetDifficulty();
                // Out-of-range values leave ChargeTimeInSeconds unchanged: with two entries, a
                // difficulty value of 2 keeps the previous time.
                if (diff >= 0 && diff < DifficultyChargeTimeInSeconds.Count)
                {
                    ChargeTimeInSeconds = DifficultyChargeTimeInSeconds[diff];
                }
            }
        }



        private void OnHint(UnityEngine.GameObject target, UnityEngine.GameObject item, bool bMove)
        {
            if (advAutoPlay.Instance.IsEnabled)
            {
                return;
            }

            advActionMB cmp = target.GetComponent<advActionMB>();
            // Calls ButtonCharge's own click handling rather than this class's OnClick, which
            // would request another hint. This happens when the target has no action, or its
            // action is a zoom move or marked important.
            if (!cmp || !cmp.Action || cmp.Action.bMoveZoom || cmp.Action.IsImportant)
            {
                base.OnClick();
            }
        }

        protected override void OnClick()
        {
            bool bHintStarted = false;

            advHOControllerBase[] arrControllerBase = UnityEngine.Object.FindObjectsOfType<advHOControllerBase>();
            // Controllers are tried in FindObjectsOfType order, and the first whose Hint returns
            // true stops the search.
            foreach (advHOControllerBase controllerBase in arrControllerBase)
            {
                bHintStarted = controllerBase.Hint();
                if (bHintStarted)
                {
                    break;
                }
            }

            if (!bHintStarted)
            {
                advMap.Instance.Hint();
            }
        }
        protected override void Save()
        {
            if (CurrentDifficulty == PRIRATIX.GameManager.GameDifficulty.Expert)
            {
                return;
            }

            base.Save();
        }
    }
}
