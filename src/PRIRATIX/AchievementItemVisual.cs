/*
 * For grouped achievements, shows stars up to the group size and lights them up to the item's
 * position in its group.
 */
using UnityEngine;

namespace PRIRATIX{
	public class AchievementItemVisual : CollectionItemVisual
	{
		protected override void OnItemShow (CollectionItem item)
		{
			base.OnItemShow(item);
			if (collection != null)
			{
				CollectionItem itemGroup = collection.GetItemGroup(item);
				bool isGroup = itemGroup != null;
				int groupItemCount = 0;
				int currentCollectedCount = 0;
				if (isGroup)
				{
					groupItemCount = itemGroup.ItemsInGroup.Count;
					foreach(CollectionItem i in itemGroup.ItemsInGroup)
					{
						// Counts the item's 1-based position, not collected items: the third item
						// gives 3, lighting three stars; an absent item gives the group size.
						currentCollectedCount++;
						if (i == item)
						{
							break;
						}
					}
				}

				AchievementPlace placeHolder = null;
				if (placeholder is AchievementPlace)
					placeHolder = (AchievementPlace)placeholder;

				if (placeHolder != null && placeHolder.ItemStars != null)
				{
					for (int i = 0; i < placeHolder.ItemStars.Count; i++)
					{
						bool condition = isGroup && i < groupItemCount;
						
						GameObject itemStar = placeHolder.ItemStars[i];
						itemStar.SetActive(condition);
						if (condition)
						{
							foreach(Transform child in itemStar.transform)
							{
								child.gameObject.SetActive(i < currentCollectedCount);
							}
						}
					}
				}
			}
		}
	}
}
