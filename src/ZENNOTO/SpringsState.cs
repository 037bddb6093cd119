/*
 * Keeps the Springs object active exactly when the assigned action has been executed, checking
 * once in Awake and again whenever any action executes.
 */
using UnityEngine;
using Adv;

namespace ZENNOTO
{
	public class SpringsState : MonoBehaviour
	{
		public advActionMB SetSptingsAction;
		public GameObject Springs;

		void Awake()
		{
			if (SetSptingsAction && SetSptingsAction.Action && Springs)
				Springs.SetActive(SetSptingsAction.Action.GetExecuted());
			advActionsManager.OnActionExecute += OnActionExecute;
		}

		void OnActionExecute(advAction action)
		{
			if (SetSptingsAction && SetSptingsAction.Action && Springs)
				Springs.SetActive(SetSptingsAction.Action.GetExecuted());
		}
	}
}
