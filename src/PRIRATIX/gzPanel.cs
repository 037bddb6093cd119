using UnityEngine;

namespace PRIRATIX
{
	/// <summary>
	/// Панелька из сцены - split аккордеоны, подсвечики освещения, панели варианта и т.д.
	/// </summary>
	public class gzPanel : MonoBehaviour
	{
        [Tooltip("Панель ставит игру на паузу.")]
        public bool SetPause = false;
        [HideInInspector]
        public bool IsModal = false;
        [Tooltip("Затемнение заднего плана за панелью.")]
        [HideInInspector]
        public bool BlackScreen = false;

        [HideInInspector]
        [Tooltip("Блюр заднего плана за панелью.")]
        public bool Blur = false;

        [Tooltip("Отпускать все перетаскиваемые итемы при показе панели.")]
        public bool UncaptureAllItems = true;

		/// <summary>
		/// Скрипт активен
		/// </summary>
		void OnEnable()
		{
            if(UncaptureAllItems)
            {
                SingletonMB<GestureManager>.Instance.UncaptureAllObjects();
            }
            // The pause is raised on enable and lowered on disable; gzApplication counts the
            // requests, so another open pausing panel keeps the game paused.
            if(SetPause)
            {
                gzApplication.IsPaused = true;
				// Сброс режима MouseOver на всех объектах
				SingletonMB<GestureManager>.Instance.ResetMouseOver();
                PlayerCursor.ResetCursor();
            }
        }

		/// <summary>
		/// Скрипт выключен
		/// </summary>
		void OnDisable()
		{
            if(SetPause)
            {
                gzApplication.IsPaused = false;
            }
        }
    }
}
