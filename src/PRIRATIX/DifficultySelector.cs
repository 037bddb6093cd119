using UnityEngine;
using I2.Loc;

namespace PRIRATIX
{
  #region Классы
  /// <summary>
  /// Класс, описывающий текстовый лэйбл для вывода слов о сложности.
  /// </summary>
  public class DifficultySelector : MonoBehaviour
  {
    #region Переменные и Свойства
    /// <summary>
    /// Префикс строки перевода, выводящей на экран информацию о сложности.
    /// </summary>
    public string         DifficultyTextPrefix    = string.Empty;
    /// <summary>
    /// Ссылка на I2.Loc лейбл.
    /// </summary>
    public I2.Loc.Localize  DifficultyLabel;
    /// <summary>
    /// Массив ссылок на тогглы.
    /// </summary>
    public UIToggle[]       toggles;
    /// <summary>
    /// Together these report the change only once, when the selector is destroyed.
    /// </summary>
    GameManager.GameDifficulty diffAtStart;
    GameManager.GameDifficulty diffAtSelect;

    /// <summary>
    /// Делегат, отслеживающий изменение сложности при закрытии.
    /// </summary>
    /// <param name="newDifficulty">Новое значение коэффициента сложности.</param>
    /// <param name="oldDifficulty">Старое значение коэффициента сложности.</param>
    public delegate  void DifficultyHandler(GameManager.GameDifficulty newDifficulty, GameManager.GameDifficulty oldDifficulty);
    public  static event DifficultyHandler OnNewDifficultyAtClose;
    #endregion

    #region Методы
    /// <summary>
    /// Инициализация переменных.
    /// </summary>
    void Awake()
    {
      diffAtStart       = GameManager.Instance.GetDifficulty();
      diffAtSelect      = GameManager.Instance.GetDifficulty();
      RefreshLabel();

      SceneUpdate(null);
    }

    /// <summary>
    /// Обновляет визуальную информацию о сложности при переходах сцен.
    /// </summary>
    /// <param name="root">new unloaded scene</param>
    void SceneUpdate(RootObject root)
    {
      if (toggles!=null)
      {
        // Toggle i stands for the difficulty whose enum value is i, so toggle order must match the
        // enum order.
        int         diffHelper     = (int)GameManager.Instance.GetDifficulty();
        bool        bSel = false;
        for(int i=0;i<toggles.Length;i++)
        {
          if (diffHelper==i)
          {
            bSel = true;
            toggles[i].value = true;
            //показываем что кнопка нажата
            toggles[i].Set(true,true);
            break;
          }
        }
        // If the difficulty has no matching toggle, the first one is checked; with an empty array
        // nothing changes.
        if (!bSel && toggles.Length>0)
        {
          toggles[0].value = true;
        }
      }
    }

    /// <summary>
    /// Подписка на выгрузку сцен.
    /// </summary>
    void OnEnable()
    {
      SceneManager.OnSceneUnload  += SceneUpdate;
    }

    /// <summary>
    /// Отписка от выгрузки сцен.
    /// </summary>
    void OnDisable()
    {
      SceneManager.OnSceneUnload  -= SceneUpdate;
    }



    void OnDestroy()
    {
      // Nothing is sent if the selection ended where it started.
      if (diffAtSelect!=diffAtStart && OnNewDifficultyAtClose!=null)
      {
        OnNewDifficultyAtClose(diffAtSelect, diffAtStart);
      }
    }

    /// <summary>
    /// Выбор легкой сложности.
    /// </summary>
    public void SelectCasual()
    {
      diffAtSelect      = GameManager.GameDifficulty.Casual;
      GameManager.Instance.SetDifficulty(GameManager.GameDifficulty.Casual);
    }

    /// <summary>
    /// Выбор средней сложности.
    /// </summary>
    public void SelectAdvance()
    {
      // SelectAdvance sets Hard.
      diffAtSelect      = GameManager.GameDifficulty.Hard;
      GameManager.Instance.SetDifficulty(GameManager.GameDifficulty.Hard);
    }

    /// <summary>
    /// Выбор тяжелой сложности.
    /// </summary>
    public void SelectExpert()
    {
      diffAtSelect      = GameManager.GameDifficulty.Expert;
      GameManager.Instance.SetDifficulty(GameManager.GameDifficulty.Expert);
    }

    /// <summary>
    /// Вызывается при переключении сложности на следующую по порядку, обновляет значение лэйбла.
    /// </summary>
    public void DifficultyNextClick()
    {
      int         diffHelper = (int)GameManager.Instance.GetDifficulty();
      diffHelper++;
      // The difficulty wraps from the last level back to 0. With 3 levels, 2 goes to 0.
      if (diffHelper > GameManager.Instance.NumDifficultyLevels - 1)
      {
        diffHelper             = 0;
      }
      diffAtSelect      = (GameManager.GameDifficulty)diffHelper;
      GameManager.Instance.SetDifficulty((GameManager.GameDifficulty)diffHelper);
      RefreshLabel();
    }
    /// <summary>
    /// Вызывается при переключении сложности на предыдущую по порядку, обновляет значение лэйбла.
    /// </summary>
    public void DifficultyPrevClick()
    {
      int         diffHelper = (int)GameManager.Instance.GetDifficulty();
      diffHelper--;
      // The difficulty wraps from 0 to the last level. With 3 levels, 0 goes to 2.
      if (diffHelper < 0)
      {
        diffHelper             = GameManager.Instance.NumDifficultyLevels - 1;
      }
      diffAtSelect      = (GameManager.GameDifficulty)diffHelper;
      GameManager.Instance.SetDifficulty((GameManager.GameDifficulty)diffHelper);
      RefreshLabel();
    }
    /// <summary>
    /// Обновляет лэйбл, отвечающий за выбор сложности.
    /// </summary>
    void RefreshLabel()
    {
      if (DifficultyLabel != null)
      {
        // The localization term is the prefix plus the difficulty number, for example the prefix
        // followed by 1.
        string perfix = DifficultyTextPrefix +(int) GameManager.Instance.GetDifficulty();
        DifficultyLabel.SetTerm (perfix, null);
        DifficultyLabel.OnLocalize(true);
      }
    }
    #endregion

  }
  #endregion

}
