/*
 * Plays an Animator trigger and restarts tk2d sprite animations on this object when its action
 * executes. It then reports completion to the effect base once layer 0's current state has played
 * to its end. The action comes from ActionMB when set; otherwise the base class matches actions by
 * object name. Awake and Start hide the base versions and call them explicitly, so the base setup
 * still runs.
 */
using System.Collections;
using UnityEngine;

namespace Adv
{
    [RequireComponent(typeof(Animator))]
    public class advActionAnimation : advActionEffectBase
    {
        private Animator anim;

        [Tooltip("Экшин, на который будет реагировать анимация. Оставить не заданным, чтобы регировать по имени объекта")]
        public advActionMB ActionMB = null;
        [Tooltip("Имя триггера для аниматора. Оставить пустым, если используется только одна анимация тогда имя триггера будет использовано по умолчанию - Execute")]
        public string TriggerName;
        int Animator_ExecuteID = Animator.StringToHash("Execute");
        int TriggerID;

        private void Awake()
        {
            anim = GetComponent<Animator>();
            base.Awake();

            // The hash is computed once here. OnActionExecuted falls back to the Execute trigger
            // when TriggerName is null or empty.
            if(TriggerName != string.Empty)
            {
                TriggerID = Animator.StringToHash(TriggerName);
            }
        }

        new private void Start()
        {
            if (ActionMB != null)
            {
                Action = ActionMB.Action;
            }

            if (anim == null)
            {
                Debug.LogError("advActionAnimation: Не удалось найти компонент Animator");
            }
            base.Start();
        }

        protected override void OnActionExecuted(advAction action)
        {
            // Restarts each child sprite animator, inactive ones included, from frame 0 of the
            // clip it was on, at the default fps.
            var sprawAnims = GetComponentsInChildren<tk2dSpriteAnimator>(true);
            foreach (var spreaAnim in sprawAnims)
            {
                var clip = spreaAnim.CurrentClip;
                spreaAnim.StopAndResetFrame();
                if (clip != null)
                {
                    spreaAnim.Play(clip, 0, tk2dSpriteAnimator.DefaultFps);
                }
            }
            if(anim != null)
            {
                if(!anim.enabled)
                    Debug.LogError(name + ": Animator component turned off", this);

                int triggerID = string.IsNullOrEmpty(TriggerName) ? Animator_ExecuteID : TriggerID;
                // The trigger is set only if the controller declares a parameter with that hash;
                // otherwise only the wait for the current state runs.
                foreach (AnimatorControllerParameter parameter in anim.parameters)
                {
                    if(parameter.nameHash == triggerID)
                        anim.SetTrigger(triggerID);
                }
            }

            StartCoroutine(WaitForAnimation());
        }

        /// <summary>
        /// Waits at least one frame and then until layer 0 reaches the end of its state.
        /// </summary>
        IEnumerator WaitForAnimation()
        {
            // The first yield gives the Animator a frame to act on the trigger before its state is
            // read. normalizedTime reaches 1.0 at the end of one pass through the state, so
            // 0.99999 ends the wait at its last frame.
            do
            {
                yield return null;
            }
            while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99999f);

            OnEffectComplete();
        }
    }
}
