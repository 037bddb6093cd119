/*
 * Binds a child UISlider to the sound volume: Awake copies the current volume into the slider, and
 * each slider change writes it back; both steps do nothing if there is no slider.
 */
using UnityEngine;

namespace PRIRATIX
{
  /// <summary>
  /// Класс, отвечающий за управление громкостью звуков.
  /// </summary>
  public class SoundVolumeSelector : MonoBehaviour
  {
    UISlider            slider;

    void Awake()
    {
      slider              = GetComponentInChildren<UISlider>();
      if (slider)
      {
        slider.value      = SoundManager.Instance.GetSoundVolume();
      }
    }

    public void OnSliderValueChange()
    {
      if (slider)
      {
        SoundManager.Instance.SetSoundVolume(slider.value);
      }
    }

  }
}
