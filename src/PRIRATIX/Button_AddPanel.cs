/*
 * Opens the panel scene named SceneName through SceneManager.LoadPanel, optionally resetting the
 * cursor or unloading every scene first. Any click that gets past the guard sets bReadyClicked.
 * Further clicks are ignored until OnScene sees that panel load and clears the flag one frame
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PRIRATIX
{
    public class Button_AddPanel : ButtonBase
    {
        public string SceneName = string.Empty;
        public bool UnloadAllScenes = false;
        public bool ResetCursor = false;

        bool bReadyClicked;

        void OnEnable()
        {
            SceneManager.OnSceneLoad += new SceneManager.SceneLoadHandler(OnScene);
            base.OnEnable();
        }

        void OnDisable()
        {
            SceneManager.OnSceneLoad -= new SceneManager.SceneLoadHandler(OnScene);
            base.OnDisable();
        }

        private void OnScene(RootObject root)
        {
            // With UnloadAllScenes set, the flag is not cleared here.
            if (!UnloadAllScenes && root.name == SceneName)
            {
                StartCoroutine(AfterStart());
            }
        }
        IEnumerator AfterStart()
        {
            // The flag stays set until the frame after the panel's load.
            yield return null;
            bReadyClicked = false;
        }

        protected override void OnClick()
        {
            if (bReadyClicked)
            {
                return;
            }

            RootObject parentPanel = SceneManager.GetSceneRoot(transform);
            if (GetComponent<Button_ClosePanel>() != null || UnloadAllScenes)
            {
                bReadyClicked = true;
            }
            if (ResetCursor)
            {
                PlayerCursor.ResetCursor();
            }
            if (UnloadAllScenes)
            {
                SingletonMB<SceneManager>.Instance.UnloadAllScenes(true);
            }
            else
            {
                bReadyClicked = true;
            }

            SingletonMB<SceneManager>.Instance.LoadPanel(SceneName);
        }
    }
}
