using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX
{
  /// <summary>
  /// An icon prefab. Create clones it and attaches the clone next to a GamepadButtonBase.
  /// </summary>
  public class GamepadButtonIcon : MonoBehaviour 
  {
    /// <summary>
    /// Имена соотв. кнопок джойстика, клавиатуры...
    /// </summary>
    [Tooltip("Имена соотв. кнопок джойстика, клавиатуры...")]
    public List<string>     ButtonNames                    = new List<string>();
    /// <summary>
    /// Доп иконка, указывающая, что на кнопку нужно нажать и подержать (это может быть изображение или надпись)
    /// </summary>
    [Tooltip("Доп иконка, указывающая, что на кнопку нужно нажать и подержать (это может быть изображение или надпись).")]
    public GameObject       HoldIcon;
    /// <summary>
    /// Иконка сделана под нуги.
    /// </summary>
    [Tooltip("Иконка сделана под нуги.")]
    public bool             NGUI           = true;
    /// <summary>
    /// Флаг уничтожения.
    /// </summary>
    [System.NonSerialized]
    public bool ToDestroy;

    protected void Start()
    {
    }

    protected void OnDestroy()
    {
    }

    protected void OnEnable()
    {
    }

    protected void OnDisable()
    {
    }

    /// <summary>
    /// Создает и показывает иконку рядом с указанной кнопкой
    /// </summary>
    /// <param name="button">кнопка, рядом с которой следует создать иконку</param>
    /// <param name="buttonName">текст иконки (например, "Y")</param>
    /// <param name="bHold">если true, то показывается доп. иконка, указывающая, что на кнопку нужно нажать и подержать</param>
    public virtual GamepadButtonIcon Create(GamepadButtonBase button, string buttonName, bool bHold)
    {
      // The clone starts with the prefab's local scale, which is saved before reparenting.
      GamepadButtonIcon  icon = (GamepadButtonIcon)Instantiate(this);
      if (icon!=null)
      {
        Vector3   localScale = icon.transform.localScale;
        //позиционируем кнопку
        icon.transform.SetParent(button.transform, false);
        //NGUI учитывает свой скейл (+размер экрана) и перемножает его на собственный 
        //в результате иконка получается слишком большой
        //скейлим иконку в обратную сторону
        UIRoot root = button.GetComponentInParent<UIRoot>();
        if (root)
        {
          icon.transform.localScale = localScale;
        } else
        {
          Vector3   scale             = button.transform.lossyScale;
          localScale.x /= scale.x;  
          localScale.y /= scale.y;  
          localScale.z /= scale.z;  
          icon.transform.localScale = localScale;
        }

        // Without an IconPoint the icon stays parented to the button itself, and an error is
        // logged.
        if (button.IconPoint)
        {
          icon.transform.SetParent(button.IconPoint, false);
        } else
        {
          Debug.LogError(button.name+": gamepad icon point is not selected!");
        }

        //устанавливаем глубину отображения таким образом, чтобы иконка всегда отображалась поверх кнопки
        const int DEPTH_ADD = 100;
        int     d = DEPTH_ADD;
        UISprite btnSprite = button.GetComponent<UISprite>();
        if (btnSprite)
        {
          d += btnSprite.depth;
        }
        //изменяем сортинг оредер всех NGUI спрайтов
        UISprite[] sprites = icon.GetComponentsInChildren<UISprite>();
        foreach(var i in sprites)
        {
          i.depth += d;
        }
        //изменяем сортинг оредер всех NGUI лэйблов
        UILabel[] labels  = icon.GetComponentsInChildren<UILabel>();
        foreach(var i in labels)
        {
          // Only a label on the icon's root object receives the key name; labels on children keep
          // their own text.
          if (i.gameObject==icon.gameObject)
          {
            i.text = buttonName;
          }
          i.depth += d;
        }

        TextMesh label = icon.GetComponent<TextMesh>();
        if (label)
        {
          label.text    = buttonName;
        }

        if (icon.HoldIcon)
        {
          icon.HoldIcon.SetActive(bHold);
        }
      }
      return icon;
    }

    /// <summary>
    /// Вызывается нажатием кнопки
    /// </summary>
    public virtual void OnButtonClick()
    {
      GamepadIcon_PressEffect[]  scripts = GetComponentsInChildren<GamepadIcon_PressEffect>();
      foreach(var i in scripts)
      {
        i.StartEffect();
      }
    }
  }
}
