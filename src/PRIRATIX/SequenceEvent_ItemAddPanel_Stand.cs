/*
 * Sequence step that calls Stand on the add-item panel with StandTime and holds the sequence until
 * the panel's callback ends the step. Without a panel it completes at once.
 */
using System ;
using UnityEngine ;
using Adv ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_ItemAddPanel_Stand : SequenceEventBase	 
	{
		//-----------------------------------------
		public float StandTime = 1.0f ;

		//-----------------------------------------
		public SequenceEvent_ItemAddPanel_Stand()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_ItemAddPanel_Stand(float _standTime)
		{
			StandTime = _standTime ;
		}
		
		//-----------------------------------------
		public override bool Ready() 
		{
			return true ;
		}

		//-----------------------------------------
		public override bool Run(SequenceMB _sequence)
		{
			bool ret = false;
			advInventoryItemAddPanel itemAddPanel = UnityEngine.Object.FindObjectOfType<advInventoryItemAddPanel>();
			
			if (!itemAddPanel)
			{
				ret = true;
			}
			else
			{
				// The callback captures the running sequence, so EventEnd reaches the sequence
				// that ran this step.
				itemAddPanel.Stand(StandTime, () => { _sequence.EventEnd(this); });
			}	
			return ret ;
		}
	}
}
