using UnityEngine;
using Rewired;

namespace PRIRATIX
{
  /// <summary>
  /// Кнопка, которую нужно зажать и подержать в течение нескольких секунд 
  /// </summary>
  public class GamepadPressAndHoldButton : GamepadButtonBase
  {
    /// <summary>
    /// Время в секундах, на которое нужно зажать кнопку для срабатывания.
    /// </summary>
    [Tooltip("Время в секундах, на которое нужно зажать кнопку для срабатывания.")]
    public float HoldTime     = 1.0f;

    /// <summary>
    /// Set on press and cleared on release or when the hold time runs out.
    /// </summary>
    private bool  bHold;
    private float HoldTimeCounter;


    /// <summary>
    /// These hide the base OnEnable and OnDisable rather than overriding them, so the base versions
    /// are called explicitly.
    /// </summary>
    void OnEnable()
    {
      base.OnEnable();
      if (ActionName!=string.Empty)
      {
        GamepadManager.AddInputEventDelegate_ButtonPress(ActionName, OnButtonPress);
        GamepadManager.AddInputEventDelegate_ButtonRelease(ActionName, OnButtonRelease);
      }
    }

    /// <summary>
    /// The Rewired delegates are removed before base cleanup, mirroring the order in OnEnable.
    /// </summary>
    void OnDisable()
    {
      if (ActionName!=string.Empty)
      {
        GamepadManager.RemoveInputEventDelegate_ButtonPress(ActionName, OnButtonPress);
        GamepadManager.RemoveInputEventDelegate_ButtonRelease(ActionName, OnButtonRelease);
      }
      base.OnDisable();
      bHold             = false;
    }

    void Update()
    {
      if (bHold)
      {
        HoldTimeCounter       -= Time.deltaTime;
        // The click fires once per hold. Holding longer does nothing more until the button is
        // pressed again.
        if (HoldTimeCounter<=0)
        {
          OnButtonClick();
          bHold                 = false;
        }
      }
    }

    /// <summary>
    /// обработчик нажатия на кнопку геймпада
    /// </summary>
    /// <param name="data">информация</param>
    public override void OnButtonPress(InputActionEventData data)
    {
      //если  управление с геймпада выключено - выходим
      if (!GamepadManager.Instance.IsGamepadEnabled)
      {
        return;
      }
      bHold             = true;
      HoldTimeCounter   = HoldTime;
    }

    /// <summary>
    /// обработчик отпускания кнопки геймпада
    /// </summary>
    /// <param name="data">информация</param>
    public override void OnButtonRelease(InputActionEventData data)
    {
      //если  управление с геймпада выключено - выходим
      if (!GamepadManager.Instance.IsGamepadEnabled)
      {
        return;
      }
      // Releasing before HoldTime has elapsed cancels the click.
      bHold             = false;
    }

    /// <summary>
    /// Создает и показывает иконку кнопки
    /// </summary>
    /// <param name="iconPrefab">префаб иконки</param>
    /// <param name="buttonName">имя кнопки, которое будет вывести в иконку (например, "Y")</param>
    protected override void CreateIcon(GamepadButtonIcon iconPrefab, string buttonName)
    {
      if (iconPrefab!=null)
      {
        // true turns on the prefab's HoldIcon, showing that the button has to be held.
        ButtonIcon = iconPrefab.Create(this, buttonName, true);
      }
    }

  }
}
