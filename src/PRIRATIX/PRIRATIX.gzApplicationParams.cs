/*
 * Inspector settings component that gzApplication reads from the Application prefab: gamepad
 * support, global pause panel, save-path names and a language field.
 */
using UnityEngine;
using System;

namespace PRIRATIX
{
    public class gzApplicationParams : MonoBehaviour
    {
        [TooltipAttribute("Поддержка геймпада.")]
        public bool IsGamepadEnabled;
        [TooltipAttribute("Есть ли панель глобальной паузы (автоматически показывается при потере фокуса (если игра не на паузе))")]
        public bool IsGlobalPausePanel;
	    /// <summary>
	    /// gzApplication opens this scene on focus loss and unloads it when more than one pause
	    /// request is active.
	    /// </summary>
	    [TooltipAttribute("Имя сцены для панель глобальной паузы (автоматически показывается при потере фокуса (если игра не на паузе))")]
		public string GlobalPauseSceneName = String.Empty;
	    /// <summary>
	    /// Each name is appended as a folder under the parent of the persistent data path, only
	    /// when it is non-empty.
	    /// </summary>
	    [TooltipAttribute("Имя компании, которое будет использоваться в пути для сохранения данных.")]
		public string SaveCompanyName = String.Empty;
	    [TooltipAttribute("Имя продукта, которое будет использоваться в пути для сохранения данных.")]
		public string SaveProductName = String.Empty;
		[TooltipAttribute("Текущий язык. Если 'unknown' - то не задан.")]
		public string CurrentLanguage = "unknown";


		// Use this for initialization
		void Start()
		{
		}
	}
}
