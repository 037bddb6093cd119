using UnityEngine;

namespace PRIRATIX
{
	/// <summary>
	/// Отключает спрайт на локалях, не соответствующих полю Language.
	/// </summary>
	[AddComponentMenu("I2/LocalizableSprite")]
	public class LocalizableSprite : MonoBehaviour
	{
		public string Language = string.Empty;

		void Awake()
		{
			// Compared ignoring case; runs only in Awake, so a language change later does not
			// update this sprite.
			gameObject.SetActive(I2.Loc.LocalizationManager.CurrentLanguage.ToUpper() == Language.ToUpper());
		}
	}
}
