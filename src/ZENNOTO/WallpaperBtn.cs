using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    /// <summary>
    /// Кнопка на полный вид иллюстрации.
    /// </summary>
    public class WallpaperBtn : ButtonBase
    {
        public string FullscreenImageSceneName = string.Empty; //название сцены

        /// <summary>
        /// При нажатии
        /// </summary>
        protected override void OnClick()
        {
            // The field holds a panel scene name. WallpaperSaveBtn derives the image file name
            // from a name of the same form.
            SingletonMB<SceneManager>.Instance.LoadPanel(FullscreenImageSceneName);
        }
    }
}
