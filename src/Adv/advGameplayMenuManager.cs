/*
 * Keeps track of which gameplay menu scene is loaded, loads and switches it through the scene
 * manager, and remembers which menu each level asked for. If the "MenuComparerMobile" resource
 * exists, the first menu request creates a MenuComparer under this object. From then on the old
 * menu scene is not unloaded on a switch, and the menu root is found by the comparer's root scene
 * name. Level-close events prune the level map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;
using ZENNOTO;

namespace Adv
{
    /// <summary>
    /// Component that only holds a name string behind the Name property.
    /// </summary>
    public class advGameplayMenu : MonoBehaviour
    {
        protected string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }
    }

    public class advGameplayMenuManager : SingletonMB<advGameplayMenuManager>
    {
        /// <summary>
        /// Set by LoadComparerMenu and cleared in OnSceneUnLoad; whether it is null decides which
        /// menu mode the other methods use.
        /// </summary>
        private MenuComparer mMenuComparer;
        public ZENNOTO.boBackZoneDisabler GetZoneController() {
            return mZoneController;
        }
        public MenuComparer GetMenuComparer() {
            return mMenuComparer;
        }

        public string CurrentMenuName
        {
            get { return _currentMenuName; }
        }

        /// <summary>
        /// Creates the comparer from Resources at most once while one is alive; if the resource is
        /// missing, mMenuComparer stays null and plain scene mode is used.
        /// </summary>
        private void LoadComparerMenu() {
            if (mMenuComparer == null) {
                Object menuComparer = Resources.Load("MenuComparerMobile");
                if (menuComparer != null) {
                    GameObject menuComparerObj = Instantiate(menuComparer) as GameObject;
                    menuComparerObj.transform.parent = gameObject.transform;
                    mMenuComparer = menuComparerObj.GetComponent<MenuComparer>();
                }
            }
        }
        
        private string _currentMenuName = string.Empty;
        /// <summary>
        /// Last menu name shown for each level root; entries go when that level deactivates, and
        /// all go when every level does.
        /// </summary>
        private Dictionary<RootObject, string> LevelMenus = new Dictionary<RootObject, string>();
        private boBackZoneDisabler mZoneController;


        /// <summary>
        /// Creates the back-zone disabler that GetZoneController returns.
        /// </summary>
        private void Awake()
        {
            if (mZoneController == null)
                mZoneController = gameObject.AddComponent<boBackZoneDisabler>();
        }

        private void Start()
        {
            PRIRATIX.GameManager.OnLevelDeactivated += OnLevelClose;
            PRIRATIX.GameManager.OnAllLevelsDeactivated += OnAllLevelsClose;
            SceneManager.OnSceneUnload += OnSceneUnLoad;        
        }

        /// <summary>
        /// Undoes the Start subscriptions, then hands over to the singleton base.
        /// </summary>
        private void OnDestroy()
        {
            PRIRATIX.GameManager.OnLevelDeactivated -= OnLevelClose;
            PRIRATIX.GameManager.OnAllLevelsDeactivated -= OnAllLevelsClose;
            SceneManager.OnSceneUnload -= OnSceneUnLoad;
            base.OnDestroy();
        }

        /// <summary>
        /// Загружает игровое меню
        /// </summary>
        public void ShowGameplayMenu(string newMenuName, PRIRATIX.RootObject level = null, bool bReload = false, bool visible = true)
        {
            // Loads only on a name change or bReload; calling with "A" twice loads A once, but the
            // second call still applies visibility and updates the level map.
            if (_currentMenuName != newMenuName || bReload)
            {
                // Only plain mode unloads the previous menu scene first; with a comparer it stays
                // loaded.
                if (!string.IsNullOrEmpty(_currentMenuName) && mMenuComparer == null)
                    PRIRATIX.SceneManager.Instance.UnloadScene(_currentMenuName, false);

                if (newMenuName != string.Empty)
                {
                    LoadComparerMenu();
                    PRIRATIX.SceneManager.Instance.LoadPanel(newMenuName);
                    _currentMenuName = newMenuName;
                }
            }

            if (visible)
                SetMenuVisible(true);

            // Without an explicit level the menu is tied to the game manager's current level; if
            // that is null too, nothing is recorded.
            if (level == null)
            {
               level = PRIRATIX.GameManager.Instance.GetCurrentLevel();
            }

            // Запоминаем, какое меню было вызвано в этом наборе сцен
            if ((level != null) && (!string.IsNullOrEmpty(_currentMenuName)))
            {
                if (LevelMenus.ContainsKey(level))
                    LevelMenus[level] = _currentMenuName;
                else
                    LevelMenus.Add(level, _currentMenuName);
            }
        }       

        /// <summary>
        /// Coroutine that waits one frame before unloading the named menu scene.
        /// </summary>
        private IEnumerator DelayedUnloadMenu(string menuName)
        {
            yield return null;
            PRIRATIX.SceneManager.Instance.UnloadScene(menuName, false);
        }

        /// <summary>
        /// Устанавливает видимость загруженного меню
        /// </summary>
        public void SetMenuVisible(bool bVisible)
        {
            RootObject menuRoot = GetGameplayMenuRoot();
            if (menuRoot != null)
            {
                menuRoot.gameObject.SetActive(bVisible);
            }
        }

        /// <summary>
        /// Возвращает корневой объект меню
        /// </summary>
        public RootObject GetGameplayMenuRoot()
        {
            // Returns null when the relevant name is empty or no scene with that name is loaded.
            RootObject menu = null;
            if (mMenuComparer == null)
            {
                if (_currentMenuName != string.Empty)
                    menu = PRIRATIX.SceneManager.GetLoadedScene(_currentMenuName);
            }
            else {
                if (mMenuComparer.rootSceneName != string.Empty)
                    menu = PRIRATIX.SceneManager.GetLoadedScene(mMenuComparer.rootSceneName);
            }
            return menu;
        }

        /// <summary>
        /// Открывает окошко внизу экрана
        /// </summary>
        public void OpenDockingPane(float time)
        {
            // Both docking-pane methods do nothing without a menu root or an advDockingPane below
            // it.
            RootObject menu = GetGameplayMenuRoot();
            if (menu != null)
            {
                advDockingPane docpane = menu.GetComponentInChildren<advDockingPane>();
                if (docpane != null)
                {
                    docpane.Open(time);
                }
            }
        }

        /// <summary>
        /// Закрывает окошко внизу экрана
        /// </summary>
        public void CloseDockingPane()
        {
            RootObject menu = GetGameplayMenuRoot();
            if (menu != null)
            {
                advDockingPane docpane = menu.GetComponentInChildren<advDockingPane>();
                if (docpane != null)
                {
                    docpane.Close();
                }
            }
        }

        /// <summary>
        /// Возвращает название меню для сцены
        /// </summary>
        public string GetLevelMenu(RootObject level)
        {
            string menu = string.Empty;
            // TryGetValue sets menu to null on a miss, so unknown levels come back as an empty
            // string.
            LevelMenus.TryGetValue(level, out menu);
            if (menu == null)
            {
                menu = string.Empty;
            }
            return menu;
        }

        /// <summary>
        /// Слкдит за закрытием сцены
        /// </summary>
        private void OnLevelClose(RootObject level, bool bZoom)
        {
            if (LevelMenus.ContainsKey(level))
                LevelMenus.Remove(level);
        }

        /// <summary>
        /// Следит за закрытием всех сцен
        /// </summary>
        private void OnAllLevelsClose()
        {
            LevelMenus.Clear();
        }

        /// <summary>
        /// Следит за принудительным закрытием сцены
        /// </summary>
        private void OnSceneUnLoad(PRIRATIX.RootObject scene)
        {
            // In comparer mode, unloading the root scene also destroys the comparer, so the next
            // ShowGameplayMenu creates a fresh one.
            if (mMenuComparer == null)
            {
                if ((scene.name == _currentMenuName))
                {
                    _currentMenuName = null;
                }
            }
            else {
                if (scene.name == mMenuComparer.rootSceneName) {
                    _currentMenuName = null;
                    Destroy(mMenuComparer.gameObject);
                    mMenuComparer = null;
                }
            }
        }
    }
}
