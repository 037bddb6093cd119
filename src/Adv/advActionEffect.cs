/*
 * Connects an advEffectBase component on the same object to the action effect flow. Executing the
 * matching action starts the effect, and the effect's end event reports completion to the base
 * class. The constructor changes the default of DisableInIdle to false, so by default this object
 * is not deactivated while idle.
 */
using UnityEngine;

namespace Adv
{
    public class advActionEffect : advActionEffectBase
    {
        private advActionEffect()
        {
            DisableInIdle = false;
        }
        private advEffectBase effect;

        private void Awake()
        {
            base.Awake();
            effect = GetComponent<advEffectBase>();
            // Without an effect component nothing is subscribed, and OnActionExecuted does
            // nothing.
            if (effect != null)
            {
                effect.OnEffectEnd += effect_OnEffectEnd;
            }
            else
            {
                Debug.LogError("advActionEffect: Требуется компонент с эффектом (наследованный от advEffectBase)");
            }
        }

        void effect_OnEffectEnd()
        {
            OnEffectComplete();
        }

        protected override void OnActionExecuted(advAction action)
        {
            if(effect != null)
            {
                bool needExecuteEffect = true;
                // For switch actions, SwitchCheck picks which toggle direction plays the effect.
                // The saved state has already been updated by OnExecuted here (IsExecuted would
                // read false while this effect's own animation is registered).
                if(action.IsSwitch)
                {
                    switch (SwitchCheck)
                    {
                        case SwitchCheckStates.On:
                            // On plays the effect only when the switch has just become executed,
                            // and Off only when it has just become unexecuted. Both always plays.
                            needExecuteEffect = action.GetExecuted();
                            break;
                        case SwitchCheckStates.Off:
                            needExecuteEffect = !action.GetExecuted();
                            break;
                        default:
                            break;
                    }
                }

                if (needExecuteEffect)
                {
                    effect.StartEffect();
                }
                else
                {
                    // A skipped effect still completes, so the pause locks, hidden objects and
                    // menu set by the base are restored.
                    OnEffectComplete();
                }
            }
        }
    }
}
