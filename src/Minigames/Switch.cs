/*
 * Runs a click-driven switch that cycles through a list of state objects and shows only the one at
 * CurrentState. Start restores the saved state or picks a random one, subscribes to the
 * ClickableObject's clicks and shows the state. Each click advances the state through
 * ChangeCurrentState. That method raises OnSwitchRightState or OnSwitchStateChanged, plays an
 * optional effect, updates the visuals and saves the index in the Profile under the object name
 * plus a suffix. A switch that changes to a wrong state also advances each switch in
 * DependendantSwitches.
 */
using System;
using PRIRATIX;
using UnityEngine;

using System.Collections.Generic;

namespace Minigames
{
    public class Switch : MonoBehaviour
    {
        public delegate void SwitchStateChangedHandler(Switch _switch);
        public delegate void SwitchRightStateHandler(Switch _switch);

        public event SwitchStateChangedHandler OnSwitchStateChanged;
        public event SwitchStateChangedHandler OnSwitchRightState;

        public int Value;
        public int CurrentState = -1;
        public int RightState = -1;
        /// <summary>
        /// When false, a switch in its right state ignores clicks and changes that are not forced.
        /// </summary>
        public bool CanSwitchRightValue;
        /// <summary>
        /// When false, RightState is not validated in Start and SwitchController ignores this
        /// switch.
        /// </summary>
        public bool RightStateCheck = true;

        public gzEffect OnSwitchEffect = null;
        public gzEffect OnRightValueEffect = null;
        /// <summary>
        /// Holds the state visuals back until the effect's animation finishes.
        /// </summary>
        public bool SwitchAfterEffect = false;

        public List<Transform> SwitchStates = new List<Transform>();
        public List<Switch> DependendantSwitches = new List<Switch>();

        public bool IsInRightState { get { return CurrentState == RightState; } }

        protected ClickableObject clickable = null;
        protected string SceneName = null;

        protected void Awake()
        {
            SceneName = PRIRATIX.SceneManager.GetSceneName(transform);
            clickable = GetComponent<ClickableObject>();
        }

        protected void Start()
        {
            // A saved state takes precedence over the value set in the inspector.
            if (Profile.IsLocalVarExist(name + "_Switch_State", SceneName))
            {
                CurrentState = Profile.LoadLocalVar<int>(name + "_Switch_State", SceneName);
            }

            if (RightStateCheck)
            {
                if (RightState < 0 || RightState >= SwitchStates.Count)
                {
                    Debug.LogError("Switch Minigame: Invalid value for RightState: " + RightState);
                }
            }

            // -1 is allowed here and means that a random start is picked below.
            if (CurrentState < 0 || CurrentState >= SwitchStates.Count)
            {
                if (CurrentState != -1) Debug.LogError("Switch Minigame: Invalid value for CurrentState: " + CurrentState);
            }

            if (SwitchStates.Count < 2)
            {
                Debug.LogError("Switch Minigame: SwitchStates.Count < 2 : " + SwitchStates.Count);
            }

            if (clickable != null)
            {
                clickable.OnClick += new ClickableObject.ClicktHandler2(clickable_OnClick);
            }


            // The random start steps one past RightState, so a fresh switch does not begin on its
            // right state.
            if (CurrentState == -1)
            {
                if (SwitchStates.Count > 1)
                {
                    CurrentState = UnityEngine.Random.Range(0, SwitchStates.Count - 2);
                    if (CurrentState == RightState) CurrentState++;
                    if (CurrentState >= SwitchStates.Count) CurrentState = 0;
                }
                else
                {
                    CurrentState = 0;
                }
            }

            SwitchVisualStates();
        }

        /// <summary>
        /// Clicks stay on only while enabled, and only if the switch is not right yet or changing a
        /// right value is allowed.
        /// </summary>
        public void SetEnabled(bool bEnabled)
        {
            if (clickable != null)
            {
                clickable.enabled = bEnabled && ((CurrentState != RightState) || CanSwitchRightValue);
            }
        }

        bool clickable_OnClick(ClickableObject obj)
        {
            SwitchState(false);

            return true;
        }

        /// <summary>
        /// Advances one state and wraps: with 3 states, state 2 goes to 0.
        /// </summary>
        public void SwitchState(bool bForce)
        {
            int new_state = CurrentState + 1;
            if (new_state >= SwitchStates.Count)
            {
                new_state = 0;
            }

            ChangeCurrentState(new_state, bForce);
        }

        public void SetState(int value, bool bForce)
        {
            ChangeCurrentState(value, bForce);
        }

        /// <summary>
        /// bForce bypasses the lock on a right switch. Setting the same state does nothing: there
        /// is no event, no effect, no save, and no dependent switch moves.
        /// </summary>
        void ChangeCurrentState(int currentState, bool bForce)
        {
            if (bForce || CanSwitchRightValue || CurrentState != RightState)
            {
                if (CurrentState != currentState)
                {
                    CurrentState = currentState;

                    if (CurrentState == RightState)
                    {
                        OnRightState();
                    }
                    else
                    {
                        OnSwitchState();
                    }

                    Profile.SaveLocalVar<int>(name + "_Switch_State", CurrentState, SceneName);
                }
            }
        }

        private void SwitchVisualStates()
        {
            for (int i = 0; i < SwitchStates.Count; i++)
            {
                SwitchStates[i].gameObject.SetActive(i == CurrentState);
            }
        }

        /// <summary>
        /// Unlike OnSwitchState, this does not advance dependents, and it turns clicks off unless
        /// CanSwitchRightValue is set.
        /// </summary>
        protected virtual void OnRightState()
        {
            if (OnSwitchRightState != null) OnSwitchRightState(this);

            SetEnabled(CanSwitchRightValue);

            if (OnRightValueEffect != null)
            {
                gzEffect eff = gzEffect.InstantiateEffect(OnRightValueEffect, transform, true, true);

                if (SwitchAfterEffect)
                {
                    // The visuals change only when the effect's animation ends.
                    eff.WaitForAnimation(() =>
                    {
                        SwitchVisualStates();
                    });
                }
            }

            // Without the delay, or without an effect, the visuals switch at once.
            if (!SwitchAfterEffect || OnRightValueEffect == null)
            {
                SwitchVisualStates();
            }
        }

        protected virtual void OnSwitchState()
        {
            if (OnSwitchStateChanged != null) OnSwitchStateChanged(this);

            SetEnabled(true);

            // Each dependent advances one state without force, so a right dependent that cannot
            // change stays put; dependents with their own dependents pass the change on.
            foreach (Switch sw in DependendantSwitches)
            {
                sw.SwitchState(false);
            }

            if (OnSwitchEffect != null)
            {
                gzEffect eff = gzEffect.InstantiateEffect(OnSwitchEffect, transform, true, true);

                if (SwitchAfterEffect)
                {
                    eff.WaitForAnimation(() =>
                    {
                        SwitchVisualStates();
                    });
                }
            }

            if (!SwitchAfterEffect || OnSwitchEffect == null)
            {
                SwitchVisualStates();
            }
        }
    }
}
