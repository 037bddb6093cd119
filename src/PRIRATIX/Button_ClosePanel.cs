/*
 * Unloads the scene holding this button; a click while its root panel is already closing does
 * nothing.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class Button_ClosePanel : ButtonBase
    {
        protected override void OnClick()
        {
            RootObject parentPanel = SceneManager.GetSceneRoot(transform);
            if (parentPanel.bClosing)
            {
                return;
            }
            SingletonMB<SceneManager>.Instance.UnloadScene(SceneManager.GetSceneName(transform), false);
        }
    }
}
