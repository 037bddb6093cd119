/*
 * Editor helpers for testing the painting minigame: context-menu items toggle the game and reset,
 * save or load part colours, and Start toggles the game once after half a second when
 * AutostartMinigame is set.
 */
using UnityEngine;
using System.Collections;


namespace Minigames
{
    public class PaintingDebug : MonoBehaviour
    {
        public MothersPaintingMinigameController Controller = null;
        public GameObject GreenJar = null;
        public GameObject GreenJarZone = null;

        public bool IsGameActive = false;
        public bool AutostartMinigame = true;

        void Start()
        {
            StartCoroutine(DelayedAutoStart());
        }

        IEnumerator DelayedAutoStart()
        {
            yield return new WaitForSeconds(0.5f);

            if (AutostartMinigame)
                ToggleGame();
        }

        [ContextMenu("Toggle Game")]
        void ToggleGame()
        {
            ActivateGame(!IsGameActive);
        }

        /// <summary>
        /// Deletes the saved colours, writes the current ones back and reloads them, so the saved
        /// keys end up holding what is on screen.
        /// </summary>
        [ContextMenu("Reset, save, load colors")]
        void ResetSaveLoadColors()
        {
            Controller.ResetColors();
            Controller.SaveGame();
            Controller.LoadGame();
        }

        [ContextMenu("Reset colors")]
        void ResetSavedColors()
        {
            Controller.ResetColors();
        }

        [ContextMenu("Save colors")]
        void SaveColors()
        {
            Controller.SaveGame();
        }

        [ContextMenu("Load colors")]
        void LoadColors()
        {
            Controller.LoadGame();
        }

        /// <summary>
        /// GreenJar and GreenJarZone are set to opposite states, and then the controller is
        /// activated or deactivated to match.
        /// </summary>
        void ActivateGame(bool _active)
        {
            IsGameActive = _active;
            if (GreenJar != null)
                GreenJar.SetActive(IsGameActive);

            if (GreenJarZone != null)
                GreenJarZone.SetActive(!IsGameActive);

            Controller.SetMinigameActive(IsGameActive);
        }
    }
}
