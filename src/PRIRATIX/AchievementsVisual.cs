/*
 * Achievement list view: drops hidden achievements from the displayed items and, for each slot,
 * shows either the achievement itself or, for a group, its first uncollected stage, with a
 * progress bar, group stars, and button and colour states that follow collection.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

namespace PRIRATIX{
	public class AchievementsVisual : CollectionVisual
	{
        protected override void InitializeItems()
        {
            base.InitializeItems();

            // Hidden items are gathered first and removed afterwards, since a list cannot be
            // changed while foreach runs over it.
            List<CollectionItem> itemHide = new List<CollectionItem>();
            foreach (CollectionItem item in items)
            {
                Achievement achievement = (Achievement)item;
                if (achievement && achievement.IsHidden)
                {
                    itemHide.Add(item);
                }
            }
            foreach (CollectionItem item in itemHide)
            {
                items.Remove(item);
            }
        }
		
		
		//Выводим информацию об итеме в содержимое декора
		protected override void OnItemShow (CollectionItem item, CollectionItemPlace place)
		{
			CollectionItem itemForShow = item;
			bool itemIsCollected = item.Collected;
			bool isGroup = false;
			int groupItemCount = 0;
			int currentCollectedCount = 0;
			if (item.IsGroup)
			{
				isGroup = true;
				groupItemCount = item.ItemsInGroup.Count;
				currentCollectedCount = 0;

				itemForShow = null;
				itemIsCollected = false;

				// Walks stages in order up to the first uncollected one. Example: three stages
				// with the first two collected show the third, with currentCollectedCount 2 and
				// itemIsCollected true; all collected shows the last with count 3; an empty group
				// shows nothing.
				foreach(CollectionItem i in item.ItemsInGroup)
				{
					itemForShow = i;
					if (!itemForShow.Collected)
					{
						break;
					}
					else
					{
						itemIsCollected = true;
						currentCollectedCount++;
					}
				}
			}
			
			if (itemForShow)
			{
				base.OnItemShow(itemForShow, place);
				
				Achievement achievement = (Achievement)itemForShow;
				AchievementPlace placeHolder = (AchievementPlace)place;

				if (achievement != null && placeHolder != null)
				{
					
					if (placeHolder.ItemProgress != null)
					{
						placeHolder.ItemProgress.SetActive(achievement.IsProgress);
						UIProgressBar itemProgressBar = placeHolder.ItemProgress.GetComponent<UIProgressBar>();
						if(itemProgressBar && achievement.IsProgress)
						{
							if (achievement.Collected)
							{
								itemProgressBar.value = 1;
							}
							else
							{
								// Fraction of the target, e.g. progress 3 of 10 gives 0.3; a
								// collected achievement always shows full.
								itemProgressBar.value = (float)achievement.ProgressValue/(float)achievement.ConditionValue;
							}
						}
					}

					if (placeHolder.ItemStars != null)
					{
						for (int i = 0; i < placeHolder.ItemStars.Count; i++)
						{
							// Stars beyond the group size are hidden; shown stars have their
							// children on for each collected stage.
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
				
				
				// For a group, buttons and colours count as collected once its first stage is
				// collected.
				if (place.DisableButtonsNotCollectedItem)
				{
					UIButton[] buttons = place.GetComponentsInChildren<UIButton>();
					foreach(UIButton button in buttons)
					{
						button.enabled = itemIsCollected;
						button.isEnabled = itemIsCollected;
					}
				}
				
				if (place.ChangeColorNotCollectedItem)
				{
					UISprite[] sprites = place.GetComponentsInChildren<UISprite>();
					foreach(UISprite spite in sprites)
					{
						if (itemIsCollected)
						{
							spite.color = place.CollectedItemColor;
						}
						else
						{
							spite.color = place.NotCollectedItemColor;
						}
					}
				}
			}
		}
	}
}
