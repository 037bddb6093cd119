/*
 * Sequence step that opens the add-item panel for SceneName. When the item and an inventory visual
 * both exist, it first shows ItemName in the inventory, so the panel receives that item's visual.
 * If the static Show returns true, the step completes at once. Otherwise it waits on the static
 * OnShown event.
 */
using System ;
using UnityEngine ;
using Adv ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_ItemAddPanel_Show : SequenceEventBase	 
	{
		//-----------------------------------------
		public string SceneName = string.Empty ;
		public string ItemName = string.Empty ;
		
		//-----------------------------------------
		SequenceMB sequence;
		
		//-----------------------------------------
		public SequenceEvent_ItemAddPanel_Show()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_ItemAddPanel_Show(string _sceneName, string _itemName)
		{
			SceneName = _sceneName ;		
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
			sequence = _sequence ;
			advInventoryItemVisual itemVisual = null;

			advInventoryItem item = advInventoryManager.GetInstance().GetItem(ItemName, true);
			advInventoryVisual_Base inventoryVisual = UnityEngine.Object.FindObjectOfType<advInventoryVisual_Base>();
			if (item && inventoryVisual)
			{
				inventoryVisual.ShowItem(item, 5.0f, false, true);
				itemVisual = inventoryVisual.GetVisualItem(item);
			}
			
			// itemVisual is still null here when the item or the inventory visual was not found.
			bool res = advInventoryItemAddPanel.Show(SceneName, itemVisual);
			if (res)
			{
				ret = true;
			}
			else
			{
				// The handler is stored on a static event, so it stays attached until a matching
				// panel is shown.
				advInventoryItemAddPanel.OnShown += ItemAddPanel_OnShown ;
			}
			return ret ;
		}

		//-----------------------------------------
		void ItemAddPanel_OnShown(advInventoryItemAddPanel panel, GameObject item)
		{
			advInventoryItemVisual itemVisual = advInventoryItemAddPanel.InventoryVisualItem;
			// OnShown is static and shared by every step, so only a shown visual whose item name
			// equals ItemName ends this step; other calls leave it subscribed.
			if (itemVisual && itemVisual.InventoryItem && itemVisual.InventoryItem.Name == ItemName)
			{
				advInventoryItemAddPanel.OnShown -= ItemAddPanel_OnShown;
				sequence.EventEnd(this);
			}
		}
	}
}
