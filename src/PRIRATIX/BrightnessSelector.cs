/*
 * Keeps a UISlider and a saved brightness value in sync. Awake loads the value from the profile,
 * or DefaultBrightness if none is saved, and moves the slider to match. Each slider change maps
 * the value back, clamps it to -0.25..0.25, saves it and raises OnBrightnessValueChanged.
 */
using UnityEngine;
using PRIRATIX;

namespace PRIRATIX
{
  [RequireComponent(typeof(UISlider))]
  public class BrightnessSelector : MonoBehaviour 
  {
    private const string        BRIGHTNESS_VAR    = "_Brightness_";
    private const string        VARS_LOCATION     = "_Options_";

    /// <summary>
    /// Значение яркости по-умолчанию. От -0.25 до 0.25
    /// </summary>
    [Tooltip("Значение яркости по-умолчанию. От -0.25 до 0.25")]
    public float DefaultBrightness;


    /// <summary>
    /// Делегат отслеживающий изменения
    /// </summary>
    /// <param name="newBrightnessValue">Значение яркости.</param>
    public delegate void        BrightnessChangeHandler(float newBrightnessValue);
    public static event BrightnessChangeHandler OnBrightnessValueChanged;

    void Awake()
    {
			var slider = GetComponent<UISlider> ();
			// Maps brightness -0.25..0.25 onto slider 0..1 as 0.5 + 2*b, the inverse of the
			// mapping in OnSliderValueChange; for example, 0.1 gives 0.7.
			slider.value = 0.5f + 2 * GetBrightnessValue ();

			//округлим значение слайдера
			if (slider.value > 0.45f && slider.value < 0.55f ) 
			{
				slider.value = 0.5f;
			}
    }

    public void OnSliderValueChange()
    {
			var slider = GetComponent<UISlider> ();
			//округлим значение слайдера для клавы
			if (!GamepadManager.Instance.IsGamepadEnabled)
			{
			// Slider values within 0.05 of the middle snap to 0.5, which is brightness 0; with a
			// gamepad this snapping is skipped.
			if (slider.value > 0.45f && slider.value < 0.55f ) 
			{
				slider.value = 0.5f;
			}
			}

			// Slider 0 gives -0.25, 0.5 gives 0 and 1 gives 0.25.
			SetBrightnessValue ((-0.25f + (slider.value / 2)));
    }

    /// <summary>
    /// устанавливает новое значение яркости в профайл
    /// </summary>
    /// <param name="brightness">Значение яркости.</param>
    void SetBrightnessValue(float brightness)
    {
			if (brightness < -0.25f) 
			{
				brightness = -0.25f;
			}
			else if (brightness > 0.25f)
			{
				brightness = 0.25f;
			}

      Profile.SaveGlobalVar(BRIGHTNESS_VAR + VARS_LOCATION, brightness,true);

      if (OnBrightnessValueChanged!=null)
      {
        OnBrightnessValueChanged(brightness);
      }

    }

    float GetBrightnessValue()
    {
      float     volume    = DefaultBrightness;
      // A DefaultBrightness outside -0.25..0.25 is returned unclamped.
      if (Profile.IsGlobalVarExist(BRIGHTNESS_VAR + VARS_LOCATION,true))
      {
        volume    = Profile.LoadGlobalVar<float>(BRIGHTNESS_VAR + VARS_LOCATION,true);
      }

      return volume;
    }

  }
}
