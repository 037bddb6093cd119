using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
	/// <summary>
	/// Кнопка, закрывающая окно ошибки
	/// </summary>
	public class boEmailMG_ErrorClickBtn : ButtonBase
	{
		/// <summary>
		/// Объект весь диалог 
		/// </summary>
		public GameObject WindowObject;

		/// <summary>
		/// Hides the whole dialog; with no WindowObject set the click does nothing.
		/// </summary>
		protected override void OnClick()
		{
			if ( WindowObject )
			{
				WindowObject.SetActive( false );
			}
		}
	}
}
