/*
 * Sequence step that calls Execute on the assigned advActionMB and completes in the same call.
 * With no action assigned it logs an error but still returns true, so the sequence moves on rather
 * than waiting.
 */
using System ;
using UnityEngine ;
using Adv ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_ExecuteActionInCurrentScene : SequenceEventBase	 
	{
		//-----------------------------------------
		public advActionMB ActionToExecute ;

		//-----------------------------------------
		public SequenceEvent_ExecuteActionInCurrentScene()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_ExecuteActionInCurrentScene(advActionMB _actionToExecute)
		{
			ActionToExecute = _actionToExecute;
		}
		
		//-----------------------------------------
		public override bool Ready() 
		{
			return true ;
		}

		//-----------------------------------------
		public override bool Run(SequenceMB _sequence)
		{
			if (ActionToExecute == null)
			{
				Debug.LogError("SequenceEvent_ExecuteAction: ActionToExecute == null");
				
			}
			else
			{
				ActionToExecute.Execute();
			}

			return true ;
		}
	}
}
