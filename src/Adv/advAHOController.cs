using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;

namespace Adv
{
    public class advAHOController : advHOControllerBase
    {
        [Tooltip("Объект с текстом - инструкцией для АХО.")]
        public GameObject AHOLabel;

        [Tooltip("Последнее действие из цепочки, которое нужно выполнить для завершения АХО.")]
        public string LastActionInSequenceName = string.Empty;

        private List<string> ActionsToHint = new List<string>();
        
        protected override void OnEnable()
        {
            base.OnEnable();
            advActionsManager.OnActionExecute += OnActionExecute;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            advActionsManager.OnActionExecute -= OnActionExecute;
        }

        protected void Start()
        {
            base.Start();
            // Moves the instruction label under the shared labels parent, keeping local placement.
            GameObject newParent = GameObject.FindGameObjectWithTag("HOLabelsParent");
            if (newParent != null)
                if (AHOLabel)
                {
                    AHOLabel.transform.SetParent(newParent.transform, false);
                }
        }

        //Вешается на событие, когда какое-то действие произошло
        protected virtual void OnActionExecute(advAction action)
        {
            if (State != HOState.Started)
                return;

            // A hint list of length one or less is never tracked.
            if (ActionsToHint.Count > 1)
            {
                CheckHint(action);
            }

            // Finishes on the last action whether or not a hint was tracked.
            if (action && action.Name == LastActionInSequenceName)
                ChangeState(HOState.Finished);
        }

        /// <summary>
        /// Тут запускаем подсказку, если наконец-то выполнилась предпоследняя цепочка АХО
        /// </summary>
        /// <param name="action">Выполненное действие</param>
        private void CheckHint(advAction action)
        {
            // Any action other than the next expected one cancels the hint for good.
            if (action.Name != ActionsToHint[0])
            {
                // не совпало первое же действие, значит цепочка прервана, подсказка не нужна
                ActionsToHint.Clear();
            }
            else
            {
                // совпало первое действие, убираем его из списка
                ActionsToHint.RemoveAt(0);
                if (ActionsToHint.Count == 1)
                {
                    // осталось последнее действие, запускаем подсказку

                    advAction hintAction = advActionsManager.GetInstance().GetAction(PRIRATIX.SceneManager.GetSceneName(this.transform), ActionsToHint[0]);
                    advActionMB actionMB = advActionsManager.GetActionMB(hintAction);
                    if (hintAction && actionMB)
                    {
                        // Hints an item action only while that item is held.
                        if (!hintAction.UseItem || PRIRATIX.GestureManager.Instance.IsObjectCaptured(hintAction.UseItem.Name))
                        {
                            HintEvent(actionMB.gameObject, null, false);
                        }
                    }
                    ActionsToHint.Clear();
                }
            }
        }


        /// <summary>
        /// Определяет, какие действия должны случиться по порядку, чтобы выполнить подсказку. Например, первую и предпоследнюю
        /// </summary>
        /// <param name="actionsToHint">Список действий для подсказки. Чтобы подсказка заработала, 
        /// нужно чтобы все эти действия случились в том порядке, в котором они указаны в списке, без других действий между ними</param>
        public void ShowHint(List<string> actionsToHint)
        {
            // Stores the caller's list itself and consumes it, so the caller's list is emptied
            // too.
            ActionsToHint = actionsToHint;
        }

    }

}
