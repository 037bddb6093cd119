/*
 * Sequence step that closes the first advInventoryItemAddPanel found, if there is one. It
 * completes at once whether or not a panel existed.
 */
using System ;
using UnityEngine ;
using Adv ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_ItemAddPanel_Close : SequenceEventBase	 
	{
		//-----------------------------------------
		public SequenceEvent_ItemAddPanel_Close()
		{
		}
		
		//-----------------------------------------
		public override bool Ready() 
		{
			return true ;
		}

		//-----------------------------------------
		public override bool Run(SequenceMB _sequence)
		{
			advInventoryItemAddPanel panel = UnityEngine.Object.FindObjectOfType<advInventoryItemAddPanel>();
			if (panel)
			{
				panel.Close();
			}
			return true ;
		}
	}
}
