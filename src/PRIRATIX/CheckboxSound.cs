using UnityEngine;

namespace PRIRATIX
{
  /// <summary> 
  /// Класс, отвечающий за Checkbox звука. 
  /// </summary> 
  [RequireComponent(typeof(UIToggle))]
  public class CheckboxSound : ButtonBase
  {
    private UIToggle toggle;
    /// <summary> 
    /// Функция старта. 
    /// </summary> 
    void Start()
    {
      this.toggle = base.GetComponentInChildren<UIToggle>();
      // The checkbox starts from SoundManager's current sound state.
      this.toggle.value = SoundManager.Instance.IsSoundOn();
    }
    /// <summary> 
    /// Проверка нажатий. 
    /// </summary> 
    protected override void OnClick()
    {

      if (this.toggle)
      {
        // This reads the toggle's value as it is when OnClick runs.
        SoundManager.Instance.SetSoundOn(this.toggle.value);
      }
    }
  }
}
