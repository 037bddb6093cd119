using UnityEngine;

namespace PRIRATIX
{
  /// <summary>
  ///  Класс, отвечающий за установку выбора режима курсора и флажка.
  /// </summary>
  [RequireComponent(typeof(UIToggle))]
  public class CheckboxCursorMode : ButtonBase
  {
    private UIToggle toggle;

    /// <summary>
    ///Запускается данная функция.
    /// </summary>
    private void Start()
    {
      base.Start();
      this.toggle = base.GetComponentInChildren<UIToggle>();
      // The toggle is checked when the software cursor is used, so the hardware flag is its
      // inverse.
      this.toggle.value = !PlayerCursor.HardwareCursor;
    }

    /// <summary>
    /// Следит за нажатием клавиш. 
    /// </summary> 
    protected override void OnClick()
    {

      if (this.toggle)
      {
        // This reads the toggle's value as it is when OnClick runs.
        PlayerCursor.HardwareCursor = !this.toggle.value;
      }
    }

  }

}
