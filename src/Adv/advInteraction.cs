/*
 * Runs this action list whenever the actions manager reports execution of the advAction held by
 * the linked advActionMB. It listens only while enabled and ignores other actions.
 */
using UnityEngine;
using System;
using AC;
using Adv;

namespace Adv
{
	[Serializable]
	public class advInteraction : ActionList 
	{
		public advActionMB Action;

		private void Execute()
		{
			Interact();
		}

		private void OnEnable()
		{
			advActionsManager.OnActionExecute += new advActionsManager.ActionExecuteHandler(OnActionExecuted);
		}
		private void OnDisable()
		{
			advActionsManager.OnActionExecute -= new advActionsManager.ActionExecuteHandler(OnActionExecuted);
		}

		private void OnActionExecuted(advAction action)
		{
			if (Action == null) 
			{
				return;
			}
			if (action == Action.Action) 
			{
				Execute();
			}
		}
	}
}
