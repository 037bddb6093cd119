/*
 * Applies a brightness offset to the required CameraFilterPack_Colors_Adjust_ColorRGB filter,
 * writing both its Brightness and the static ChangeValue4. One frame after start it applies the
 * global value saved under "_Brightness__Options_" if that exists, otherwise DefaultBrightness.
 * While enabled, values announced by BrightnessSelector are applied as they arrive.
 */
using UnityEngine;
using System.Collections;

namespace PRIRATIX
{
	/// <summary>
	/// Влияет на яркость изображения.
	/// </summary>
	[RequireComponent( typeof( CameraFilterPack_Colors_Adjust_ColorRGB ) )]
	public class BrightnessEffect : MonoBehaviour
	{
		private const string BRIGHTNESS_VAR = "_Brightness_";
		private const string VARS_LOCATION = "_Options_";

		/// <summary>
		/// Значение яркости по-умолчанию.
		/// </summary>
		[Tooltip("Значение яркости по-умолчанию. От -0.25 до 0.25")]
		[Range( -0.25f, 0.25f )]
		public float DefaultBrightness = 0f;

		private void OnEnable()
		{
			// Paired with the removal in OnDisable, so a disabled or destroyed effect gets no
			// further events.
			BrightnessSelector.OnBrightnessValueChanged += OnBrightnessValueChanged;
		}

		private void OnDisable()
		{
			BrightnessSelector.OnBrightnessValueChanged -= OnBrightnessValueChanged;
		}

		private IEnumerator Start()
		{
			yield return null;
			float brightness = DefaultBrightness;
			if ( Profile.IsGlobalVarExist( BRIGHTNESS_VAR + VARS_LOCATION, true ) )
			{
				brightness = Profile.LoadGlobalVar<float>( BRIGHTNESS_VAR + VARS_LOCATION, true );
			}
			SetBrightness( brightness );
		}

		private void OnBrightnessValueChanged(float newBrightnessValue)
		{
			SetBrightness( newBrightnessValue );
		}

		private void SetBrightness(float newBrightnessValue)
		{
			var colorfx = GetComponent<CameraFilterPack_Colors_Adjust_ColorRGB>();
			// Without the filter nothing is set, including the static value.
			if ( colorfx == null )	return;
			colorfx.Brightness = newBrightnessValue;
			CameraFilterPack_Colors_Adjust_ColorRGB.ChangeValue4 = newBrightnessValue;
		}
	}
}
