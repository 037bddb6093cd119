/*
 * Shows or hides its GameObject from a list of action dependencies: it is active only when every
 * dependency reports executed. An attached AudioSource plays while it is active and stops while it
 * is inactive. With VisibleDuringEffect set, if the two dependency checks disagree when an action
 * starts, the object is forced visible. The next finish event from any action clears that flag and
 * recomputes the state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Adv
{
	public class advSpriteState : MonoBehaviour
	{
		[Tooltip("Если true - переключить состояние объекта после окончания эффекта. Если false - то сразу после выполнения действия")]
		public bool VisibleDuringEffect = false;

		private AudioSource sound = null;
		private bool LastIsVisible;
		private bool bTemporaryVisible;

        [SerializeField, HideInInspector]
		protected List<advAction.advActionDependency> _actionDependencies = new List<advAction.advActionDependency>();

        [HideInInspector]
        public List<advAction.advActionDependency> ActionDependencies
		{
			get { return _actionDependencies; }
		}

		private void Awake()
		{
			sound = GetComponent<AudioSource>();
			// Subscribing in Awake instead of OnEnable keeps the handlers attached after
			// UpdateVisibleState deactivates this object, so it can be shown again.
			advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
			advActionsManager.OnActionExecute += OnActionExecute;
		}

		private void Start()
		{
			UpdateVisibleState();
		}

		private void OnActionExecute(advAction action)
		{
			if (VisibleDuringEffect)
			{
				if (GetVisible() != IsVisible())
				{
					bTemporaryVisible = true;
					UpdateVisibleState();
				}
			}
		}

		public void UpdateVisibleState()
		{
			LastIsVisible = IsVisible() || bTemporaryVisible;
			gameObject.SetActive(LastIsVisible);
			if (sound != null)	// Управление звуком
			{
				if (LastIsVisible)
				{
					if (!sound.isPlaying)
					{
						sound.Play();
					}
				}
                
				if (!LastIsVisible)
				{
					if (sound.isPlaying)
					{
						sound.Stop();
					}
				}
			}
		}

		public bool IsVisible()
		{
			bool CurVisible = true;
			// With no dependencies both checks return true, so the object stays visible.
			foreach (advAction.advActionDependency dependency in _actionDependencies)
			{
				CurVisible = CurVisible && dependency.IsDependencyExecuted();
			}
			return CurVisible;
		}

		public bool GetVisible()
		{
			bool CurVisible = true;
			foreach (advAction.advActionDependency dependency in _actionDependencies)
			{
				CurVisible = CurVisible && dependency.GetDependencyExecuted();
			}
			return CurVisible;
		}

		private void OnDestroy()
		{
			advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
			advActionsManager.OnActionExecute -= OnActionExecute;
		}

		private void OnActionExecuteFinish(advAction action)
		{
			bTemporaryVisible = false;
			UpdateVisibleState();
		}
	}
}
