using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

namespace PRIRATIX
{
  /// <summary>
  /// Класс, описывающий абстрактную кнопку на сцене, которая может быть нажата при управлении с геймпада/джойстика
  /// </summary>
  public class GamepadButtonBase : MonoBehaviour
  {
    /// <summary>
    /// Точка, определяющая положение иконки кнопки. Если null - иконка показывается в верхнем правом углу кнопки.
    /// </summary>
    [Tooltip("Точка, определяющая положение иконки кнопки. Если null - иконка показывается в верхнем правом углу кнопки.")]
    public Transform IconPoint;

    /// <summary>
    /// Имя экшена, который управляет данной кнопкой.
    /// </summary>
    [Tooltip("Имя экшена, который управляет данной кнопкой.")]
    public string     ActionName = string.Empty;

    /// <summary>
    /// Экшен, который управляет данной кнопкой.
    /// </summary>
    protected Adv.advActionMB  MyActionMB;
    /// <summary>
    /// Объект, отображающий иконку кнопки в данный момент (или null).
    /// </summary>
    protected GamepadButtonIcon ButtonIcon;
    /// <summary>
    /// показывать иконку кнопки
    /// </summary>
    [Tooltip("Показывать иконку кнопки.")]
    public bool       ShowIcon = true;
    /// <summary>
    /// В каких случаях показывать иконку для кнопки
    /// </summary>
    public enum ShowIconCases
    {
      Always,
      WhenEnabled,
      WhenDisabled,
    }
    /// <summary>
    /// В каких случаях показывать иконку для кнопки
    /// </summary>
    [Tooltip("В каких случаях показывать иконку для кнопки.")]
    public ShowIconCases ShowIconCase;

    /// <summary>
    /// Зона для наведения курсора на кнопку.
    /// </summary>
    [Tooltip("Зона для наведения курсора на кнопку.")]
    public GestureObjectBase OverZone;
		protected bool            IsStarted;
    protected bool            _isOver;
    private bool              IsClickStarted;

    /// <summary>
    /// MyButtons and MyClickables are filled once in Awake from components on this same object;
    /// components added later are never picked up.
    /// </summary>
    protected List<ButtonBase> MyButtons      = new List<ButtonBase>();      //список обычных кнопок на элементе
    protected List<ClickableObject> MyClickables  = new List<ClickableObject>();  //список кликабельных объектов на элементе

    /// <summary>
    /// The icon is requested here even before Start; OnEnable only repeats the request after Start
    /// has run, so the first enable does not queue it twice.
    /// </summary>
    protected void Awake()
    {
      MyButtons.AddRange(GetComponents<ButtonBase>());
      MyClickables.AddRange(GetComponents<ClickableObject>());
      MyActionMB    = GetComponent<Adv.advActionMB>();
      if (ShowIcon)
      {
        StartCoroutine(DelayedShowIcon());
      }
    }

    protected void OnEnable()
    {
      IsClickStarted = false;
      if (IsStarted && ShowIcon)
      {
        StartCoroutine(DelayedShowIcon());
      }
      // Every finished action re-checks the icon, because an action's CanExecute result can change
      // which ShowIconCase applies.
      Adv.advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
      if (OverZone)
      {
        OverZone.OnZoneOver += HandleOnZoneOver;
        OverZone.enabled = true;
      }
    }

    protected void OnDisable()
    {
      Adv.advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
      if (OverZone)
      {
        OverZone.enabled = false;
        OverZone.OnZoneOver -= HandleOnZoneOver;
        // If the object is disabled while hovered, the hover highlight on the buttons is turned
        // off so they don't stay lit.
        if (_isOver)
        {
          _isOver = false;
          OnActivate(false);
        }
      }
    }

    protected void Start()
    {
      IsStarted = true;
      // The component stays disabled while the gamepad is off; OnRewiredActivate turns it back on
      // when the gamepad comes on.
      enabled = GamepadManager.Instance.IsGamepadEnabled;
      GamepadManager.OnActivate += OnRewiredActivate;
    }

    protected void OnDestroy()
    {
      // The icon is parented under this button or its IconPoint, so it is released through
      // HideButtonIcon, which marks it ToDestroy first.
      if (ButtonIcon != null)
      {
        HideButtonIcon();
      }
      GamepadManager.OnActivate -= OnRewiredActivate;
    }

    /// <summary>
    /// Имитирует нажатие на данную кнопку
    /// </summary>
    public void OnButtonClick()
    {
      //для того, чтобы 2 раза не нажимать кнопку геймпадом, устанавливаем флаг нажатия для первого из них, иначе не нажимаем
      if (IsClickStarted)
      {
        return;
      }
      StartCoroutine(ClickOnButtonOnNextFrame());
      IsClickStarted = true;
    }
		//обработка отложенного нажатия в следующем фрейме
    private IEnumerator ClickOnButtonOnNextFrame()
    {
      //ждем 1 фрейм
      yield return null;

      bool bClickProcessed = false;
      //проходим по всем кнопкам и нажимаем на активные
      foreach(var btn in MyButtons)
      {
        if (btn==null)
        {
          continue;
        }
        if (!btn.IsButtonEnabled())
        {
          continue;
        }
        btn.Click();
        bClickProcessed = true;
        //при геймпаде блокируем дальнейшие нажатия
        GamepadManager.IsLockClick = true;
      }

      //проверяем на паузу или лок
      bool bIsLock = GameManager.Instance.LockGameplay;
      //если проверка пройдена, то проходим по списку кликабельных объектов и кликаем по каждому
      if (!bIsLock)
      {
        foreach(var clickable in MyClickables)
        {
          if (clickable==null)
          {
            continue;
          }
          //если находимся на паузе и данные объект не имеет отношения к меню
          bool isPause = gzApplication.IsPaused || gzApplication.IsPause(SceneManager.GetSceneRoot(transform));
          if (isPause)
          {
            continue;
          }
          clickable.Click();
          bClickProcessed = true;
        }
      }

      //если какие-либо клики были сделаны - анимируем иконку
      if (bClickProcessed)
      {
        if (ButtonIcon != null)
        {
          ButtonIcon.OnButtonClick();
        }
        if (OverZone!=null && OverZone.GamepadIcon!=null)
        {
          OverZone.GamepadIcon.OnButtonClick();
        }
      }
      // The flag is cleared only after the whole click is done, so another press during the wait
      // frame is ignored.
      IsClickStarted = false;
    }

    /// <summary>
    /// активируем / деактивируем кнопку 
    /// </summary>
    public void OnActivate(bool bActive)
    {
      foreach(var btn in MyButtons)
      {
        btn.SetButtonActive(bActive);
      }
    }

    /// <summary>
    /// возвращает true, если кнопка доступна для нажатия
    /// </summary>
    public bool IsActive()
    {
      // The result is true if any one source is usable: the action, any enabled button or any
      // active clickable. With none present it is false.
      bool      bRes = false;
      //если есть экшн
      if (MyActionMB && MyActionMB.Action)
      {
        bRes = bRes || (MyActionMB.Action!=null && MyActionMB.Action.CanExecute() && MyActionMB.isActiveAndEnabled);
      }
      //проходим по всем кнопкам и проверяем, доступны ли они
      foreach(var btn in MyButtons)
      {
        bRes = bRes || btn.IsButtonEnabled();
      }
      //проходим по всем кликабельным объектам и проверяем, активны ли они
      foreach(var clickable in MyClickables)
      {
        bRes = bRes || clickable.isActiveAndEnabled;
      }
      return bRes;
    }

    /// <summary>
    /// Создает и показывает иконку кнопки
    /// </summary>
    public virtual void ShowButtonIcon()
    {
      // An icon bound to an action is rebuilt, because the action's state may have changed.
      // Without an action, the existing icon is kept.
      if (ButtonIcon!=null)
      {
        if (MyActionMB)
        {
          HideButtonIcon();
        } else
        {
          return;
        }
      }

      // No icon is shown without an action name, or for the Close_Zoom action.
      if (ActionName==string.Empty || ActionName=="Close_Zoom")
      {
        return;
      }

      //если в конфиге указаны условия для отображения иконки и данные условия не соблюдены - выходим
      bool bActive = IsActive();
      if (ShowIconCase==ShowIconCases.WhenDisabled)
      {
        if (bActive)
        {
          return;
        }
      } else
      if (ShowIconCase==ShowIconCases.WhenEnabled)
      {
        if (!bActive)
        {
          return;
        }
      }

      if (GamepadManager.Instance.IconsList!=null)
      {
        string iconName      = GamepadManager.Instance.GetButtonByAction(ActionName);
        if (iconName!=string.Empty)
        {
          // Buttons and clickables can use different prefabs for the same gamepad key.
          bool bIsButton    = MyButtons.Count>0;
          GamepadButtonIcon  bi = GamepadManager.Instance.IconsList.GetButtonIconPrefab(iconName,bIsButton);
          if (bi==null)
          {
            // If no prefab matches, the fallback depends on whether this is an NGUI button;
            // otherwise the TK2D default is used.
            UIButton  uiBtn = GetComponent<UIButton>();
            if (uiBtn)
            {
              bi = GamepadManager.Instance.IconsList.DefaultIconNGUI;
            } else
            {
              bi = GamepadManager.Instance.IconsList.DefaultIconTK2D;
            }
          }
          CreateIcon(bi, iconName);
        }
      }
    }

    /// <summary>
    /// Создает и показывает иконку
    /// </summary>
    /// <param name="iconPrefab">префаб иконки</param>
    /// <param name="buttonName">имя кнопки, которое будет вывести в иконку (например, "Y")</param>
    protected virtual void CreateIcon(GamepadButtonIcon iconPrefab, string buttonName)
    {
      if (iconPrefab!=null)
      {
        ButtonIcon = iconPrefab.Create(this, buttonName, false);
      }
    }

    /// <summary>
    /// Скрывает иконку кнопки
    /// </summary>
    public void HideButtonIcon()
    {
      if (ButtonIcon!=null)
      {
        ButtonIcon.ToDestroy = true;
        // The short delay keeps the icon object alive briefly after it is detached; ToDestroy
        // marks it as already on its way out.
        Object.Destroy(ButtonIcon.gameObject,0.05f);
        ButtonIcon = null;
      }
    }

    void OnRewiredActivate(bool bActive)
    {
      enabled = bActive;
      //если только что включено управление от геймпада и разрешено показывать иконку - показываем ее
      if (bActive)
      {
        if (ShowIcon && isActiveAndEnabled)
        {
          StartCoroutine(DelayedShowIcon());
        }
      } else
      {
        HideButtonIcon();
        //если навели
        if (_isOver)
        {
          _isOver    = false;
          OnActivate(false);
        }
      }
    }

    void OnActionExecuteFinish(Adv.advAction action)
    {
      if (ShowIcon)
      {
        StartCoroutine(DelayedShowIcon());
      }
    }

    IEnumerator DelayedShowIcon()
    {
      // Waiting three frames lets layout and action state settle before the icon is placed and
      // IsActive is checked.
      yield return null;
      yield return null;
      yield return null;
      if (GamepadManager.Instance.IsGamepadEnabled)
      {
        ShowButtonIcon();
      }
    }

    /// <summary>
    /// обработчик нажатия на кнопку геймпада
    /// </summary>
    /// <param name="data">информация</param>
    public virtual void OnButtonPress(InputActionEventData data)
    {
      //если  управление с геймпада выключено - выходим
      if (!GamepadManager.Instance.IsGamepadEnabled)
      {
        return;
      }
      OnButtonClick();
    }

    /// <summary>
    /// обработчик отпускания кнопки геймпада
    /// </summary>
    /// <param name="data">информация</param>
    public virtual void OnButtonRelease(InputActionEventData data)
    {
      //если  управление с геймпада выключено - выходим
      if (!GamepadManager.Instance.IsGamepadEnabled)
      {
        return;
      }
      OnButtonClick();
    }

    /// <summary>
    /// делегат события наведения
    /// </summary>
    /// <param name="btn">кнопка</param>
    /// <param name="bOver">true, если наведено</param>
    public delegate void OverHandler(GamepadButtonBase btn, bool bOver);
    /// <summary>
    /// событие наведения
    /// </summary>
    public  static   event OverHandler  OnButtonOverEvent;

    /// <summary>
    /// экшен, управляющий этой кнопкой (может быть null, если управление происходит по имени)
    /// </summary>
    public Adv.advActionMB ActionMB
    {
      get
      {
        return MyActionMB;
      }
    }

    /// <summary>
    /// триггер наведения
    /// </summary>
    public bool IsOver
    {
      get
      {
        return _isOver;
      }
    }

    /// <summary>
    /// обработчик наведения на данную кнопку
    /// </summary>
    /// <param name="bOver">true - при начале наведения</param>
    protected virtual void OnButtonOver(bool bOver)
    {
    }

    /// <summary>
    /// обработчик наведения
    /// </summary>
    /// <param name="obj">клавиша, на которую навели</param>
    /// <param name="bOver">true, если над ней мышкой</param>
    protected bool HandleOnZoneOver(GestureObjectBase obj, bool bOver)
    {
      //если  управление с геймпада выключено - выходим
      if (!GamepadManager.Instance.IsGamepadEnabled)
      {
        return false;
      }

      _isOver = bOver;
      OnActivate(bOver);
      OnButtonOver(bOver);
      if (OnButtonOverEvent!=null)
      {
        OnButtonOverEvent(this,bOver);
      }
      return false;
    }

    /// <summary>
    /// возвращает true, если кнопка работает от события нажатия
    /// </summary>
    public virtual bool IsWorkOnPress()
    {
      return false;
    }

    /// <summary>
    /// возвращает true, если кнопка работает от события отпускания
    /// </summary>
    public virtual bool IsWorkOnRelease()
    {
      return true;
    }


  }
}
