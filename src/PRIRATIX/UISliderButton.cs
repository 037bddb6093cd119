using UnityEngine;
using I2.Loc;

namespace PRIRATIX
{
  /// <summary>
  /// Класс, описывающий UISliderButton, управляющий UISlider при помощи обычных кнопок
  /// </summary>
  public class UISliderButton : MonoBehaviour 
  {
    /// <summary>
    /// Ссылка на раскривающийся изменяемый UISlider.
    /// </summary>
    public UISlider AchiveSlider;
    /// <summary>
    /// Шаг слайдера, с которым будет изменяться значение value у слайдера
    /// </summary>
    [Tooltip("Шаг слайдера, с которым будет изменяться значение value у слайдера")]
    public float step;
    void Start() 
    {
    }

   
    /// <summary>
    /// Уменьшает значение слайдера на шаг, у нижней границы сбрасывает его в 0.
    /// </summary>
    public void PressUp()
    {
      // Values at or below 0.1 snap to 0 instead of going below it by one more step.
      if (AchiveSlider.value <= 0.1f)
      {
        AchiveSlider.value = 0f;
      }
      else
      {
        AchiveSlider.value -= step;
      }
    }


    /// <summary>
    /// Увеличивает значение слайдера на шаг, у верхней границы устанавливает его в 1.
    /// </summary>
    public void PressDown()
    {
      // Values at or above 0.9 snap to 1, so the upper end is always exactly reachable.
      if (AchiveSlider.value >= 0.9f)
      {
        AchiveSlider.value = 1f;
      }
      else
      {
        AchiveSlider.value += step;
      }
    }
    
  }

}
