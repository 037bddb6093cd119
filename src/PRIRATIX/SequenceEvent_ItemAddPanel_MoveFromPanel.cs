/*
 * Sequence step that plays the add-item panel's move-from-panel display and holds the sequence
 * until the panel's callback calls EventEnd. The item named ItemName, an inventory visual and the
 * panel must all exist.
 */
using System ;
using UnityEngine ;
using Adv ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_ItemAddPanel_MoveFromPanel : SequenceEventBase	 
	{
		//-----------------------------------------
		public string ItemName = string.Empty ;

		//-----------------------------------------
		public SequenceEvent_ItemAddPanel_MoveFromPanel()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_ItemAddPanel_MoveFromPanel(string _itemName)
		{
			ItemName = _itemName ;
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

			advInventoryItem item = advInventoryManager.GetInstance().GetItem(ItemName, true);
			advInventoryVisual_Base inventoryVisual = UnityEngine.Object.FindObjectOfType<advInventoryVisual_Base>();
			advInventoryItemAddPanel itemAddPanel = UnityEngine.Object.FindObjectOfType<advInventoryItemAddPanel>();
			
			// If any of the three is missing, the step completes at once with nothing shown.
			if (!item || !inventoryVisual || !itemAddPanel)
			{
				ret = true;
			}
			else
			{
				// The callback captures the running sequence, so completion is reported to the
				// sequence that ran this step.
				itemAddPanel.ShowItemMoveFromPanel(() => { _sequence.EventEnd(this); });
			}
			return ret ;
		}
	}
}
