using PRIRATIX;
using Adv;
using System.Collections.Generic;
using UnityEngine;

namespace Minigames
{
	public class ActionsController : MinigameController
	{
		/// <summary>
		/// All listed actions must be executed to win; entries with no Action are logged and
		/// skipped.
		/// </summary>
		public List<advActionMB> ActionsToExecute = new List<advActionMB>();

		// Use this for initialization
		void Start()
		{
			base.Start ();
			// Listens for the finish event, so the check sees the action as already executed.
			advActionsManager.OnActionExecuteFinish += OnActionExecute;
		}

		void OnDestroy()
		{
			base.OnDestroy ();
			advActionsManager.OnActionExecuteFinish -= OnActionExecute;
		}

		/**
		* Hangles event of  action execute
		*
		* @param {advAction} action - currently executed action
		*/
		void OnActionExecute(advAction action)
		{
			CheckWinState();
		}

		/**
		* Checks if user has won minigame.
		*
		**/
		protected override void CheckWinState()
		{
			// An empty list wins at once.
			bool bWin = true;
			foreach(advActionMB _action in ActionsToExecute)
			{
				if(_action.Action == null)
				{
					Debug.LogError("Action == null in " + _action.gameObject.name);
					continue;
				}

				if(!_action.Action.IsExecuted())
				{
					bWin = false;
					break;
				}
			}

			SetWinState(bWin);
		}
	}
}
