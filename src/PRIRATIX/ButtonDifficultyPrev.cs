using UnityEngine;


namespace PRIRATIX
{
  #region Классы
  /// <summary>
  /// Класс кнопки, переключающей значение сложность на предыдущее.
  /// </summary>
  public class ButtonDifficultyPrev : ButtonBase
  {
    #region Поля
    /// <summary>
    /// Ссылка на DifficultySelector, который необходимо вывести на кнопку.
    /// </summary>
    public DifficultySelector Difficulty;

    #endregion

    #region Методы
    /// <summary>
    /// Вызывает предыдущую сложность.
    /// </summary>
    protected override void OnClick()
    {
      // Without a selector assigned, the click does nothing.
      if (Difficulty)
      {
        Difficulty.DifficultyPrevClick();
      }
    }
    #endregion

  }
  #endregion

}
