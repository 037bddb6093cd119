/*
 * Tracks a minigame's lifecycle as a small state machine and handles the shared win and skip
 * endings. StartMinigame moves to Started, calls the virtual SetMinigameActive and starts the
 * TimeCounter prepared in Awake. Subclasses report progress through CheckWinState and SetWinState,
 * which move between Started and TryFinish, and SetCompleted ends in Finished. Every accepted move
 * passes through ChangeState, which raises OnGameStateChanged. Win and Skip return a yield
 * instruction that the caller can wait on while the effect plays.
 */
using UnityEngine;
using PRIRATIX;

namespace Minigames
{
    public class MinigameController : MonoBehaviour
    {
        //Sound / Animation / Skip
        public gzEffect WinEffect;
        public gzEffect SkipEffect;

        // state
        MinigameState state = MinigameState.NotStarted;
        public delegate void GameStateChangedHandler(MinigameController controller);
        public event GameStateChangedHandler OnGameStateChanged;

        TimeCounter mTimeCounter;

        /// <summary>
        /// Set by Skip and never cleared, so after a skip a later Win grants no achievements unless
        /// the Auto cheat is on.
        /// </summary>
        bool bSkip = false;

        MinigameState State
        {
            get { return state; }
        }

        /// <summary>
        /// TryFinish counts as both active and won, so a solved game keeps running until
        /// SetCompleted moves it to Finished.
        /// </summary>
        public bool IsActive()
        {
            return State == MinigameState.Started || State == MinigameState.TryFinish;
        }

        public bool IsInWinState()
        {
            return State == MinigameState.TryFinish || State == MinigameState.Finished;
        }

        /// <summary>
        /// These stay as protected methods so that subclasses can call base.OnEnable and
        /// base.OnDisable.
        /// </summary>
        protected void Start()
        {
        }
        protected void OnDestroy()
        {
        }
        protected void OnEnable()
        {
        }
        protected void OnDisable()
        {
        }
        protected void Awake()
        {
            // Reuses a TimeCounter on this object or a child, or adds one. It stays disabled until
            // StartMinigame, so time counts only once play begins.
            if (mTimeCounter == null)
            {
                mTimeCounter = GetComponentInChildren<TimeCounter>();
                if (mTimeCounter == null)
                {
                    mTimeCounter = gameObject.AddComponent<TimeCounter>();
                }
                // при старте  не запущен
                mTimeCounter.enabled = false;
            }
        }
        public virtual void SetMinigameActive(bool bActive)
        {
            CheckWinState();
        }

        /// <summary>
        /// The base rule treats the game as solved at once, moving from Started straight to
        /// TryFinish. Subclasses override it with a real check.
        /// </summary>
        protected virtual void CheckWinState()
        {
            SetWinState(true);
        }

        /// <summary>
        /// Allowed moves are NotStarted to Started, Started to TryFinish or Finished, and TryFinish
        /// back to Started or on to Finished. Asking for the current state does nothing. Any other
        /// move, including every move out of Finished, logs an error and neither changes the state
        /// nor notifies listeners.
        /// </summary>
        private void ChangeState(MinigameState newState)
        {
            if (state == newState)
            {
                return;
            }

            switch (state)
            {
                case MinigameState.NotStarted:
                    {
                        if (newState == MinigameState.Started)
                        {
                            state = newState;
                        }
                    }
                    break;
                case MinigameState.Started:
                    {
                        if (newState == MinigameState.TryFinish ||
                             newState == MinigameState.Finished)
                        {
                            state = newState;
                        }
                    }
                    break;
                case MinigameState.TryFinish:
                    {
                        if (newState == MinigameState.Started ||
                             newState == MinigameState.Finished)
                        {
                            state = newState;
                        }
                    }
                    break;
            }

            if (state != newState)
            {
                Debug.LogError("Wrong state change for minigame controller. " + state + " -> " + newState);
                return;
            }

            if (OnGameStateChanged != null)
            {
                OnGameStateChanged(this);
            }
        }

        /// <summary>
        /// The skip flag is set before the effect plays. The method returns null when no SkipEffect
        /// is set.
        /// </summary>
        public virtual YieldInstruction Skip()
        {
            bSkip = true;
            return OnSkip();
        }

        protected virtual YieldInstruction OnSkip()
        {
            if (SkipEffect != null)
            {
                return gzEffect.InstantiateEffect(SkipEffect, transform, false, true).WaitForAnimation();
            }
            return null;
        }

        public virtual YieldInstruction Win()
        {
            // The time stays 0 when no TimeCounter is found, and that counts as a fast solve.
            float value = 0;
            var tc = GetComponentInChildren<TimeCounter>();
            if (tc)
            {
                value = tc.GetTime();
            }

            // Example: an unskipped solve with a time of 45 makes all six achievement updates, one
            // of 75 makes only the three without-skip updates, and single-level mode makes none.
            if (!bSkip || CheatsManager.Instance.GetCheatOn("Auto"))
            {
                if (!GameManager.Instance.IsSingleLevelMode)
                {
                    Achievements.GetInstance().SetItemCollected("PZ_WithoutSkip", true, false);
                    Achievements.GetInstance().AddItemProgressValue("PZ_WithoutSkip_Several", 1);
                    Achievements.GetInstance().AddItemProgressValue("PZ_WithoutSkip_All", 1);
                    if (value <= 60f)
                    {
                        Achievements.GetInstance().SetItemCollected("PZ_SolveTime", true, false);
                        Achievements.GetInstance().AddItemProgressValue("PZ_SolveTime_Several", 1);
                        Achievements.GetInstance().AddItemProgressValue("PZ_SolveTime_All", 1);
                    }
                }
            }
            return OnWin();
        }

        protected virtual YieldInstruction OnWin()
        {
            if (WinEffect != null)
            {
                return gzEffect.InstantiateEffect(WinEffect, transform, false, true).WaitForAnimation();
            }
            return null;
        }

        public void StartMinigame()
        {
            // Order matters here: the state must already be Started, because the base
            // CheckWinState only advances from Started.
            ChangeState(MinigameState.Started);

            SetMinigameActive(true);

            if (mTimeCounter && !mTimeCounter.enabled)
            {
                mTimeCounter.enabled = true;
            }
        }

        protected void SetWinState(bool bWin)
        {
            // This only moves between Started and TryFinish. A win reported outside Started, or a
            // loss outside TryFinish, changes nothing.
            if (bWin)
            {
                if (State == MinigameState.Started)
                {
                    ChangeState(MinigameState.TryFinish);
                }
            }
            else
            {
                if (State == MinigameState.TryFinish)
                {
                    ChangeState(MinigameState.Started);
                }
            }
        }

        /// <summary>
        /// Valid from Started or TryFinish; from NotStarted it only logs an error.
        /// </summary>
        public void SetCompleted()
        {
            ChangeState(MinigameState.Finished);
        }
    }
}
