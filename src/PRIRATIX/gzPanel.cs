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
            // The pause is raised on enable and lowered on disable, so two pausing panels open at
            // once clear it when the first closes.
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
        /// <summary>
        /// POST INIT
        /// </summary>
        void Start()
        {
            // Runs in Start, so dragged items are released only the first time the panel appears,
            // not on every later enable.
            if(UncaptureAllItems)
            {
                SingletonMB<GestureManager>.Instance.UncaptureAllObjects();
            }
        }
    }
}
