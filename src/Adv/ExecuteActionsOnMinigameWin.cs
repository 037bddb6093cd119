/*
 * Runs every configured action when a sibling MinigameObserver reports that its minigame was won
 * or skipped. Both events go to one handler. The handler walks the Actions list in order, logs and
 * skips each action whose CanExecute is false, and executes the rest.
 */
using System.Collections.Generic;
using PRIRATIX;
using Minigames;
using UnityEngine;

namespace Adv
{
    [RequireComponent(typeof(MinigameObserver))]
    public class ExecuteActionsOnMinigameWin : MonoBehaviour
    {
        public List<advActionMB> Actions;

        private MinigameObserver observer;

        private void Start()
        {
            observer = GetComponent<MinigameObserver>();
            observer.OnMinigameSkip += observer_OnMinigameSkip;
            observer.OnMinigameWin += observer_OnMinigameSkip;
        }

        void observer_OnMinigameSkip(MinigameObserver observer)
        {
            foreach (var action in Actions)
            {
                if (!action.CanExecute())
                {
                    Debug.LogError("Action cann't be executed: " + action.name);
                    continue;
                }
                action.Execute();
            }
        }
    }
}
