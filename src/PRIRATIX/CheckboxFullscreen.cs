using UnityEngine;

namespace PRIRATIX
{
  /// <summary> 
  /// Класс, отвечающий за проверку флажка при полном экране.
  /// </summary> 
  [RequireComponent(typeof(UIToggle))]
  public class CheckboxFullscreen : ButtonBase
  {
    private UIToggle toggle;
    /// <summary> 
    /// Функция старта полноэкранного режима. 
    /// </summary> 
    void Start()
    {
      // The checkbox starts from the screen's current state, not from a stored setting.
      this.toggle = base.GetComponentInChildren<UIToggle>();
      this.toggle.value = Screen.fullScreen;
    }

    /// <summary> 
    /// Обработка нажатия. 
    /// </summary> 
    protected override void OnClick()
    {

      if (this.toggle)
      {
        // This reads the toggle's value as it is when OnClick runs.
        Screen.fullScreen = this.toggle.value;
      }
    }
  }
}
