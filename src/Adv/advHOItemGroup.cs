/*
 * Groups several hidden-object items behind one list label. While the group is active, UpdateState
 * refreshes every member item, then sets the label caption and chooses the label colour from the
 * members' offscreen and locked flags. Members are added and removed through AddHOItem and
 * RemoveHOItem, and GetHOItems returns the list field itself.
 */
using UnityEngine;

using System;
using System.Xml.Serialization;

namespace Adv
{
	public class advHOItemGroup : advHOItemBase
	{
		private bool _isActive = false;
		protected System.Collections.Generic.List<advHOItem> items = new System.Collections.Generic.List<advHOItem>();

		public bool IsActive
		{
			get 
			{
				return _isActive;
			}
			set 
			{
				_isActive = value;
			}
		}

		private void Start()
		{
		}

		public override void UpdateState(advHOController controller)
		{
			if(controller == null)
				return;

			// An inactive group updates neither its items nor its label.
			if(_isActive)
			{
				foreach (advHOItem item in items)
					item.UpdateState(controller);

				if(Label != null)
				{	
					// With 3 items the caption ID becomes prefix + name + "_3"; a single item gets
					// no suffix.
					string addCaption = items.Count > 1 ? "_" + items.Count : string.Empty;
					Label.SetCaption(controller.PrefixItemsNamesID + gameObject.name + addCaption);

					bool bActive = false;
					bool bOffscreen = false;
					bool bLocked = false;
					// The first item that is neither offscreen nor locked makes the group active
					// and ends the scan. Otherwise a locked item wins over an offscreen one: items
					// [offscreen, locked] give the locked colour, and an empty list gives the
					// active colour.
					foreach (advHOItem item in items)
					{
						if (!item.IsOffscreen() && !item.IsLocked())
						{
							bActive = true;
							break;
						}

						if (item.IsOffscreen())
						{
							bOffscreen = true;
						}
						else if (item.IsLocked())
						{
							bLocked = true;
						}
					}

					if (bActive)
					{
						Label.SetColor(controller.LabelColorActive);
					}
					else
					{
						if (bLocked)
						{
							Label.SetColor(controller.LabelColorLocked);
						}
						else
						{
							if (bOffscreen)
							{
								// On Expert, offscreen items get no separate colour.
								Label.SetColor(PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty() == PRIRATIX.GameManager.GameDifficulty.Expert ? controller.LabelColorActive : controller.LabelColorOffscreen);
							}
							else
							{
								Label.SetColor(controller.LabelColorActive);
							}
						}
					}
				}
			}
		}

		public void AddHOItem(advHOItem item)
		{
			// Adding an item already in the list does nothing, so each item appears once.
			if (!items.Contains(item))
				items.Add(item);
		}

		public void RemoveHOItem(advHOItem item)
		{
			items.Remove(item);
		}

		public System.Collections.Generic.List<advHOItem> GetHOItems()
		{
			return items;
		}

		public int GetItemsCount()
		{
			return items.Count;
		}
	}
}
