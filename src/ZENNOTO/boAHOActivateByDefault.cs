/*
 * On the first start that reaches this component, it marks an inspector-chosen action as executed
 * and saves the boFirstLaunch_MainMenu global flag so this never repeats. A missing action is
 * logged, but the flag is still saved and written with Profile.Save.
 */
using UnityEngine;
using PRIRATIX;
using Adv;

namespace ZENNOTO
{
    public class boAHOActivateByDefault : MonoBehaviour
    {
        public string HOModeSelectActionName = string.Empty;
        public string HOModeSelectActionSceneName = string.Empty;

        void Start()
        {
            if (!Profile.IsGlobalVarExist("boFirstLaunch_MainMenu", false))
            {
                advAction hoModeSelectAction = advActionsManager.GetInstance().GetAction(HOModeSelectActionSceneName, HOModeSelectActionName);
                if (hoModeSelectAction == null)
                {
                    Debug.LogError("hoModeSelectAction == null");
                }
                else
                {
                    hoModeSelectAction.SetExecuted(true);
                }

                Profile.SaveGlobalVar<bool>("boFirstLaunch_MainMenu", false, false);
                Profile.Save();
            }
        }
    }
}
