/*
 * Clock-hands puzzle. The hour and minute hands can be rotated only after the open-lid action has
 * executed, and this is re-checked on every action execution. Whenever a rotation ends with both
 * hands completed, the final action executes. Start also runs this check.
 */
using UnityEngine;
using Adv;
using PRIRATIX;

namespace ZENNOTO {
	public class Sisters_ClockTopZoom : MonoBehaviour
	{
		[Tooltip("Цасовая стрелка")]
		public Minigames.mgRotationItem HourArrow;
		[Tooltip("Минутная стрелка")]
		public Minigames.mgRotationItem MinuteArrow;
		[Tooltip("Экшен, который открывает крышку часов. После есть доступ к стрелкам.")]
		public advActionMB OpenClockAction;
		[Tooltip("Экшен, который должен быть выполнен после установки правильного времени.")]
		public advActionMB FinalAction;

		private bool FinalActionExecuteStarted = false;
		// Use this for initialization
		void Start ()
		{
			HourArrow.enabled = OpenClockAction.Action.IsExecuted();
			MinuteArrow.enabled = OpenClockAction.Action.IsExecuted();

			CheckCompleted();
			// Under auto-play, the final action executes even with wrong hands. The flag prevents
			// a second execution when CheckCompleted already ran it.
			if(advAutoPlay.Instance.isActiveAndEnabled && !FinalActionExecuteStarted && FinalAction) {
				FinalAction.Execute();
			}
		}

		void OnEnable()
		{
				advActionsManager.OnActionExecute += OnActionExecute;
				HourArrow.OnRotateEnd += OnRotateEnd;
				MinuteArrow.OnRotateEnd += OnRotateEnd;
		}
		
		void OnDisable()
		{
				advActionsManager.OnActionExecute -= OnActionExecute;
				HourArrow.OnRotateEnd -= OnRotateEnd;
				MinuteArrow.OnRotateEnd -= OnRotateEnd;
		}

		private void OnRotateEnd (Minigames.mgRotationItem item)
		{
			CheckCompleted();
		}

		void OnActionExecute (advAction action)
		{
			// The hands are null-checked here but OpenClockAction is not, so that field must
			// always be assigned.
			if(HourArrow) {
				HourArrow.enabled = OpenClockAction.Action.GetExecuted();
			}
			
			if(MinuteArrow) {
				MinuteArrow.enabled = OpenClockAction.Action.GetExecuted();
			}
		}

		private void CheckCompleted()
		{
			// Nothing guards this, so each rotation end with both hands completed calls Execute
			// again.
			if(HourArrow.IsCompleted && MinuteArrow.IsCompleted) {
				FinalAction.Execute();
				FinalActionExecuteStarted = true;
			}
		}
	}
}
