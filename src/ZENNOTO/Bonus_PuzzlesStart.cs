using PRIRATIX;
using UnityEngine;

namespace ZENNOTO
{
    /// <summary>
    /// Кнопка - для старта сцены Головоломок в бонусе
    /// </summary>
    public class Bonus_PuzzlesStart : ButtonBase
    {
        public string SceneName = string.Empty; //название сцены головоломок

        /// <summary>
        /// При нажатии
        /// </summary>
        protected override void OnClick()
        {
            // Single-level mode is set before StartLevel, the same as in the hidden-object start
            // button.
            SingletonMB<GameManager>.Instance.IsSingleLevelMode = true;
            SingletonMB<GameManager>.Instance.StartLevel(SceneName, true, false, true);
        }
    }
}
