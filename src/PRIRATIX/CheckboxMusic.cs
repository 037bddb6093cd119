using UnityEngine;

namespace PRIRATIX
{
  /// <summary>
  ///  Класс, отвечающий за проверку включена ли музыка.
  /// </summary>
  [RequireComponent(typeof(UIToggle))]
  public class CheckboxMusic : ButtonBase
  {
    private UIToggle toggle;
    /// <summary>
    ///Запускается данная функция.
    /// </summary>
    void Start()
    {
      this.toggle = base.GetComponentInChildren<UIToggle>();
      // The checkbox starts from SoundManager's current music state.
      this.toggle.value = SoundManager.Instance.IsMusicOn();
    }
    /// <summary>
    /// Обработка нажатия на кнопку. 
    /// </summary>
    protected override void OnClick()
    {

      if (this.toggle)
      {
        // This reads the toggle's value as it is when OnClick runs.
        SoundManager.Instance.SetMusicOn(this.toggle.value);
      }
    }
  }
}
