using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;
using Adv;

namespace ZENNOTO
{
    /// <summary>
    /// Кнопка - для старта сцены отгадывания в бонусе
    /// </summary>
    public class Bonus_HOStart : ButtonBase
    {
        public UIToggle Stage2Toggle;

        public string HOSceneName = string.Empty; //название сцены поиска объектов

        public string HOSceneNameStage2 = string.Empty; //название сцены поиска объектов во втором режиме

        public string AHOSceneName = string.Empty; //название сцены Параллели

        public string AHOSceneNameStage2 = string.Empty; //название сцены Параллели во втором режиме

        public string HOModeActionName = "HOModeSelect"; //имя экшена, который содержит инфо о проведении диалога

        public string HOModeActionSceneName = "Gate_Start"; //название сцены в которой расположен экшен

        [HideInInspector] public string ActionName = string.Empty; //название экшена, запускающего сцену
        [HideInInspector] public List<advAction> PreExecuteActionsStage2 = new List<advAction>();

        /// <summary>
        /// При нажатии
        /// </summary>
        protected override void OnClick()
        {
            // Get hidden object scene name by intro scene exec flag
            advAction action = advActionsManager.GetInstance().GetAction(HOModeActionSceneName, HOModeActionName);
            // If the action cannot be found, the scene counts as not played, so the HO scenes are
            // chosen.
            bool HOIsPlayed = false;
            if (action)
            {
                HOIsPlayed = action.GetExecuted();
            }

            // With no toggle assigned, stage 1 is used.
            var isStage2 = Stage2Toggle && Stage2Toggle.value;

            advHOObserver.StageInSingleMode = 0;

            // A played mode action selects the AHO scenes, otherwise the HO scenes. In both cases
            // the toggle chooses stage 2.
            string sceneName = (HOIsPlayed)
                ? ((isStage2) ? AHOSceneNameStage2 : AHOSceneName)
                : ((isStage2) ? HOSceneNameStage2 : HOSceneName);

            SingletonMB<GameManager>.Instance.IsSingleLevelMode = true;

            // The stage-2 pre-actions are marked executed only on the way into the AHO stage-2
            // scene.
            if (HOIsPlayed && isStage2)
            {
                foreach (var advAction in PreExecuteActionsStage2)
                {
                    advAction.SetExecuted(true);
                }
            }

            SingletonMB<GameManager>.Instance.StartLevel(sceneName, true, false, true);
        }
    }
}
