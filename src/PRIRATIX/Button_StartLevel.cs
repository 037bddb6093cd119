/*
 * Clicking switches off single-level mode, then starts the level scene named in SceneName through
 * GameManager.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class Button_StartLevel : ButtonBase
    {
        public string SceneName = string.Empty;

        protected override void OnClick()
        {
            SingletonMB<GameManager>.Instance.IsSingleLevelMode = false;
            SingletonMB<GameManager>.Instance.StartLevel(SceneName, true, false, true);
        }
    }
}
