using UnityEngine;
using Adv;

namespace PRIRATIX
{
  /// <summary>
  /// Класс, описывающий функциональность главного меню.
  /// </summary>
  public class MainMenu : MonoBehaviour
  {
    /// <summary>
    /// Лэйбл с именем профиля.
    /// </summary> 
    public GameObject ProfileNameLabel;
    /// <summary>
    /// Лэйбл, который перемещает в меню дебага.
    /// </summary>
    public GameObject DebugPanelButton;
    /// <summary>
    /// Кнопка сброса текущего профайла
    /// </summary>
    public GameObject ResetProfileButton;
    /// <summary>
    /// Просматривалась ли уже моск демонстрация.
    /// </summary>
    static bool       isDevDemoShown;
    /// <summary>
    /// Показывать демо сцену для разработчиков
    /// </summary>
    public bool       ShowDevDemoPanel     = true;
    /// <summary>
    /// Показывать ли PayWall при запуске приложения
    /// </summary>
    private static bool    mShowPayWall = false;

    /// <summary>
    /// Метод, включающий PayWall при запуске приложения
    /// </summary>
    public static void ShowPayWall()
    {
      mShowPayWall = true;
    }

    void OnEnable()
    {
      Profile.OnProfileSelected += OnProfileSelected;
      CheatsManager.OnCheat     += OnCheat;

      // This registers the Debug cheat each time the menu is enabled; the debug buttons follow its
      // state.
      CheatsManager.Instance.AddCheat("Debug", "gzz", false, true);
    }

    void OnDisable()
    {
      Profile.OnProfileSelected -= OnProfileSelected;
      CheatsManager.OnCheat     -= OnCheat; 
    }

    void Awake()
    {
      // The Auto cheat is always switched off when the main menu loads.
      CheatsManager.Instance.SetCheatOn("Auto",false);
      //отключаем режим уровня
			GameManager.Instance.IsSingleLevelMode      = false;
      //выгружаем рут
			if (Adv.advGameplayMenuManager.Instance.GetMenuComparer()!=null && !string.IsNullOrEmpty(Adv.advGameplayMenuManager.Instance.GetMenuComparer().rootSceneName))
      {
        if (SceneManager.GetLoadedScene(Adv.advGameplayMenuManager.Instance.GetMenuComparer().rootSceneName))
        {
          SceneManager.Instance.UnloadScene(Adv.advGameplayMenuManager.Instance.GetMenuComparer().rootSceneName, true);
        }
      }

      Profile.Save();

      //если необходимо показать PayWall
      if (mShowPayWall)
      {
        // The flag is cleared before loading, so the PayWall opens only once per request.
        mShowPayWall = false;
        SceneManager.Instance.LoadPanel("PayWall");
      }
    }

    void Start()
    {
      PlayerCursor.ResetCursor();
      SetProfileName(Profile.GetSelectedProfile());
      if (DebugPanelButton!=null)
      {
        DebugPanelButton.SetActive(CheatsManager.Instance.GetCheatOn("Debug"));
      }
      if (ResetProfileButton)
      {
        ResetProfileButton.SetActive(CheatsManager.Instance.GetCheatOn("Debug"));
      }

      if (ShowDevDemoPanel && !isDevDemoShown)
      {
        //если еще не показывался DEV Demo
        SceneManager.Instance.LoadPanel("DevDemo");
        isDevDemoShown     = true;
      }

      advInventoryItemsVisualContainer.GetInstance().CreateVisualItems(false);

      // Listeners are told only after the profile, debug buttons and inventory visuals are set up.
      if (OnMainMenuStart!=null)
      {
        OnMainMenuStart();
      }
    }
    /// <summary>
    /// Обработка события о выборе профиля.
    /// </summary>
    /// <param name="profileName"> Имя выбранного профиля.</param>
    void OnProfileSelected(string profileName)
    {
      SetProfileName(profileName);
    }

    /// <summary>
    /// Событие при изменении чита
    /// </summary>
    /// <param name="name">Имя чита.</param>
    /// <param name="bOn">Включен ли данный чит.</param>
    void OnCheat(string name, bool bOn)
    {
      // Cheat names are stored in lower case, so the "Debug" cheat arrives here as "debug".
      if (name == "debug")
      {
        if (DebugPanelButton!=null)
        {
          DebugPanelButton.SetActive(bOn);
        }
        if (ResetProfileButton)
        {
          ResetProfileButton.SetActive(bOn);
        }
      }
    }

    /// <summary>
    /// Устанавливает имя профиля.
    /// </summary>
    /// <param name="name">Выбранный профиль.</param>
    void SetProfileName(string name)
    {
      if (ProfileNameLabel)
      {
        UILabel label = ProfileNameLabel.GetComponent<UILabel>();
        if (label==null)
        {
          Debug.LogError("MainMenu::OnProfileSelected: UILabel not found in ProfileNameLabel!");
        } else
        {
          label.text = name;
        }
      }
    }

    /// <summary>
    /// Делегат события запуска главного меню.
    /// </summary>
    public delegate void MainMenuStartHandler();
    /// <summary>
    /// Событие запуска главного меню.
    /// </summary> 
    public  static   event MainMenuStartHandler  OnMainMenuStart;
  }
}
