/*
 * Starts an act when its scene begins: it records the act number with the achievements checker and
 * shows the adventure gameplay menu. If the act's intro animation action has not executed yet, the
 * application is paused, gamepad zone icons are removed over the first frames and the menu's scene
 * is hidden until that action finishes. The menu is then shown again, with a fade on wide screens,
 * and the component removes itself, which lifts the pause in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Adv;
using PRIRATIX;

namespace ZENNOTO
{
	public class boActBegin : MonoBehaviour
	{
        private bool bAnimation = false;

        public int Act = 0;
        public advActionMB ActAnimationAction = null;

        void Awake()
        {
            // No animation action means no animation. An action already executed means the intro
            // was played before, so it is not shown again.
            bAnimation = ActAnimationAction ? !ActAnimationAction.Action.GetExecuted() : false;

            if(bAnimation)
            {
                gzApplication.IsPaused = true;
            }
        }

        /// <summary>
        /// Decremented once per update while animating, so the icon sweep runs on the first five
        /// frames only.
        /// </summary>
        private int counter = 5;
        void Update()
        {
            if (bAnimation)
            {
                if (counter-- > 0)
                {
                    GamepadZoneIcon[] icons = FindObjectsOfType<GamepadZoneIcon>();
                    foreach (var icon in icons)
                    {
                        if (icon)
                        {
                            Destroy(icon.gameObject);
                        }
                    }
                }
            }
        }

        void Start()
        {
            // A changed act makes the checker end the previous act and begin this one.
            SingletonMB<boAchievementsChecker>.Instance.CurrentAct = Act;

            advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;

            if (bAnimation)
            {
                MenuComparer.OnMenuLoaded += MenuLoaded;
                // While animating, the menu is requested without this scene's root, and MenuLoaded
                // deactivates the menu's root scene once it loads.
                SingletonMB<advGameplayMenuManager>.Instance.ShowGameplayMenu("AdventureMenu", null, false, false);
            }
            else
            {
                SingletonMB<advGameplayMenuManager>.Instance.ShowGameplayMenu("AdventureMenu", SceneManager.GetSceneRoot(transform), false, true);
            }
        }

        void MenuLoaded()
        {
            if (SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer() == null)
                return;

            RootObject sceneRoot = SceneManager.GetLoadedScene(SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer().rootSceneName);
            if (sceneRoot)
                sceneRoot.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            // Unsubscribes only when Start subscribed, under the same condition.
            if(bAnimation)
                MenuComparer.OnMenuLoaded -= MenuLoaded;

            advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;

            if (bAnimation)
            {
                gzApplication.IsPaused = false;
            }
        }

        void OnActionExecuteFinish(advAction action)
        {
            if (ActAnimationAction && ActAnimationAction.Action == action)
            {
                if (SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer() != null)
                {
                    RootObject sceneRoot = SceneManager.GetLoadedScene(SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer().rootSceneName);
                    if (sceneRoot != null)
                        sceneRoot.gameObject.SetActive(true);
                }

                if (gzApplication.IsWideScreen())
                {
                    boGameplayMenu starterMenu = FindObjectOfType<boGameplayMenu>();
                    if (starterMenu)
                    {
                        starterMenu.ResetFadeAnim();
                    }

                    // A coroutine cannot start on an inactive object, so in that case the fade
                    // plays at once instead of a frame later.
                    if (gameObject.activeInHierarchy)
                    {
                        StartCoroutine(PlayGameplayMenuAnim(starterMenu));
                    }
                    else
                    {
                        MenuAnimEnd(starterMenu);
                    }
                }
                else
                {
                    // Removing the component runs OnDestroy, which unsubscribes and lifts the
                    // pause.
                    Destroy(this);
                }
            }
        }

        IEnumerator PlayGameplayMenuAnim(boGameplayMenu menu)
        {
            yield return null;

            MenuAnimEnd(menu);
        }

        void MenuAnimEnd(boGameplayMenu menu)
        {
            if (menu)
            {
                menu.PlayFadeAnim();
            }
            
            Destroy(this);
        }
	}
}
