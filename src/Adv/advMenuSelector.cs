/*
 * On start, shows the menu named in MenuName for this object's scene, skipping an empty name.
 */
using UnityEngine;

namespace Adv
{
    public class advMenuSelector : MonoBehaviour
    {
        public string MenuName = string.Empty;

        void Start()
        {
            if (MenuName == string.Empty)
                return;

            advGameplayMenuManager.Instance.ShowGameplayMenu(MenuName, PRIRATIX.SceneManager.GetSceneRoot(transform));
        }
    }
}
