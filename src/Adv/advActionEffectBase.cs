/*
 * Base for components that play a visual effect when an action runs. Every instance subscribes to
 * the manager's static execute and execute-finish events. It reacts when the action is the one
 * assigned to it or has its game object's name, either right away or, with ExecuteAfterEffect,
 * once execution finishes. While the effect runs, it can hide objects and the gameplay menu, lock
 * gameplay and action execution, and register with the manager. OnEffectComplete, which subclasses
 * must call, undoes all of this.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Adv
{
    public abstract class advActionEffectBase : MonoBehaviour
    {
        public enum SwitchCheckStates
        {
            On, Off, Both
        }

        public SwitchCheckStates SwitchCheck = SwitchCheckStates.Both;
        public bool DisableInIdle = true;
        public bool HideGameplayMenu = false;
        public bool PauseGameplay = true;
        public List<GameObject> HideObjects = new List<GameObject>();
        [HideInInspector]
        public advAction Action;
        private bool EffectStarted = false;

        private advSpriteState spriteState;

        public bool ExecuteAfterEffect = false;

        protected abstract void OnActionExecuted(advAction action);
        
        protected void Awake()
        {
            spriteState = GetComponent<advSpriteState>();
            if(spriteState == null)
            {
                spriteState = GetComponentInParent<advSpriteState>();
            }

            // The sprite state stays visible during the effect unless the effect plays only after
            // the action has finished.
            if(spriteState && !ExecuteAfterEffect)
            {
                spriteState.VisibleDuringEffect = true;
            }
            // Subscribed in Awake, before Start may deactivate the object, so an idle, inactive
            // effect still receives executions.
            advActionsManager.OnActionExecute += _OnActionExecuted;
            advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
        }

        private void OnActionExecuteFinish(advAction action)
        {
            if(ExecuteAfterEffect) StartEffect(action);
        }

        protected void Start()
        {
            if(DisableInIdle)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// If the object is destroyed mid-effect, completion runs here so the locks, hidden objects
        /// and menu are restored.
        /// </summary>
        void OnDestroy()
        {
            advActionsManager.OnActionExecute -= _OnActionExecuted;
            advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
            if (EffectStarted)
            {
                OnEffectComplete();
            }
        }

        void _OnActionExecuted(advAction action)
        {
            if(!ExecuteAfterEffect)
                StartEffect(action);
        }

        void StartEffect(advAction action)
        {
            // Unity's overloaded equality makes this true for a destroyed component; such calls
            // are ignored.
            if (this == null)
            {
                Debug.LogError("advActionAnimation.StartEffect - action = null. Надо реализовать отложенный запуск действий, убивающих сцену.");
                return;
            }

            // While an effect is running, new executions are ignored, so one instance plays at
            // most one effect at a time.
            if(EffectStarted)
            {
                return;
            }

            // Name matching lets an effect with no Action assigned bind to an action named like
            // its game object. The match is then kept in Action.
            if (Action == action || action.Name == name)
            {
                Action = action;
                if (DisableInIdle)
                {
                    gameObject.SetActive(true);
                }
                // Only effects that pause gameplay and play during execution are registered.
                // OnEffectComplete pairs EndActionAnimation with the same condition.
                if(!ExecuteAfterEffect && PauseGameplay)
                    advActionsManager.GetInstance().AddActionAnimation(action);
                if (PauseGameplay)
                {
                    PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = true;
                    advActionsManager.GetInstance().LockActionsExecute = true;
                }

                foreach (var obj in HideObjects)
                {
                    obj.SetActive(false);
                }

                if (HideGameplayMenu)
                {
                    PRIRATIX.SingletonMB<advGameplayMenuManager>.Instance.SetMenuVisible(false);
                }
                // Marked before the subclass runs, so an effect that completes at once is not
                // left marked as started.
                EffectStarted = true;
                OnActionExecuted(action);
            }
        }

        protected void OnEffectComplete()
        {
            foreach (var obj in HideObjects)
            {
                obj.SetActive(true);
            }
            if (HideGameplayMenu)
            {
                PRIRATIX.SingletonMB<advGameplayMenuManager>.Instance.SetMenuVisible(true);
            }
            if (PauseGameplay)
            {
                PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = false;
                advActionsManager.GetInstance().LockActionsExecute = false;
            }
            if (!ExecuteAfterEffect && PauseGameplay)
                advActionsManager.GetInstance().EndActionAnimation(Action);
            if (DisableInIdle)
            {
                gameObject.SetActive(false);
            }
            // Cleared last, so the instance accepts the next execution.
            EffectStarted = false;
        }
    }
}
