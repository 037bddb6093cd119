/*
 * Binds a child UISlider to the music volume: Awake copies the current volume into the slider, and
 * each slider change writes it back; both steps do nothing if there is no slider.
 */
using UnityEngine;

namespace PRIRATIX
{
  /// <summary>
  /// Класс, отвечающий за управление громкостью музыки.
  /// </summary>
  public class MusicVolumeSelector : MonoBehaviour
  {
    UISlider            slider;

    void Awake()
    {
      slider              = GetComponentInChildren<UISlider>();
      if (slider)
      {
        slider.value      = SoundManager.Instance.GetMusicVolume();
      }
    }

    public void OnSliderValueChange()
    {
      if (slider)
      {
        SoundManager.Instance.SetMusicVolume(slider.value);
      }
    }

  }
}
