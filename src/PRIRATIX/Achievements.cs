/*
 * Singleton achievement collection that keeps an AllAchievements counter in step and shows one
 * notification at a time. Each change in an item's collected state, other than AllAchievements
 * itself, adds or removes 1 from that counter's progress. Notifications form a queue whose head is
 * the one on screen: adding to an empty queue shows it, and closing unloads the head's scene,
 * drops it and shows the next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;


namespace PRIRATIX{
	[Serializable]
	public class Achievements : Collection
	{
        /// <summary>
        /// Any constructed instance becomes the cached singleton.
        /// </summary>
        private Achievements() 
		{
            _instance = this;
        }

		static Achievements _instance = null;
		public static Achievements GetInstance()
		{
			// Without a cached instance, the one set in AdvGame references is used; an error is
			// logged if none is set.
			if (!_instance)
			{ 
				_instance = AdvGame.GetReferences().achievements;

				if (_instance == null)
				{
					Debug.LogError("Не задана коллекция Achievements", AdvGame.GetReferences());
				}
			}
			return _instance;
		}
		
		/// <summary>
		/// Notification queue.
		/// </summary>
		[System.NonSerialized]
		private List<Achievement> notifications = new List<Achievement>();
		
		
		/// <summary>
		/// Устанавливает флаг нахождения предмета.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="IsCollected">If set to <c>true</c> is collected.</param>
		public override void SetItemCollected(CollectionItem item, bool IsCollected, bool dontShowNotification = false)
		{
			// Read before the base call changes it, to detect a real transition.
			bool oldIsCollected = IsItemCollected(item);

			base.SetItemCollected(item, IsCollected, dontShowNotification);
			// Для предметов-групп, ачивки не считаем!
			if ( (oldIsCollected != IsCollected) && (item) && (item.Name!="AllAchievements"))
			{
				// Example: an item going from not collected to collected adds 1; the
				// AllAchievements setter then marks that achievement collected once its progress
				// reaches its ConditionValue. Setting the same state again adds nothing.
				AddItemProgressValue("AllAchievements", IsCollected ? 1 : -1);
			}
		}

		/// <summary>
		/// Устанавливает значение Progress'а ачивки с именем.
		/// </summary>
		/// <param name="itemName">Item name.</param>
		/// <param name="progressValue">Progress value.</param>
		public void SetItemProgressValue(string itemName,  int progressValue)
		{
			// Unknown names are ignored.
			Achievement item = (Achievement)GetItem(itemName);
			if (item)
			{
				item.ProgressValue = progressValue;
			}
		}
		
		/// <summary>
		/// Добавляет значение к Progress'у ачивки с именем.
		/// </summary>
		/// <param name="itemName">Item name.</param>
		/// <param name="progressValue">Progress value.</param>
		public void AddItemProgressValue(string itemName,  int progressValue)
		{
			Achievement item = (Achievement)GetItem(itemName);
			if (item)
			{
				// Goes through ProgressValue, so the sum is saved to the profile and the collected
				// state is rechecked.
				item.ProgressValue = item.ProgressValue + progressValue;
			}
		}
		
		/// <summary>
		/// Shows the notification.
		/// </summary>
		/// <param name="item">Achievement.</param>
		public override void ShowNotification(CollectionItem item)
		{
			Achievement achievement = (Achievement)item;
			AddNotification(achievement);

		}

        /// <summary>
        /// Add Achievement to queue and Show the notification.
        /// </summary>
        /// <param name="achievement">Achievement.</param>
        public void AddNotification(Achievement achievement)
        {
            if (achievement)
            {
                notifications.Add(achievement);
            }
            // Only a notification added to an empty queue is shown here; later ones wait for
            // CloseNotification.
            if (notifications.Count == 1)
            {
                ShowAchievementNotification(notifications[0]);
            }
        }

        /// <summary>
        /// Close the notification.
        /// </summary>
        /// <param name="notification">AchievementNotification.</param>
        public void  CloseNotification(AchievementNotification notification)
		{
			if (notification)
			{
				SingletonMB<SceneManager>.Instance.UnloadScene(SceneManager.GetSceneName(notification.transform),false);
			}
			// The head is taken to be the one being closed, whichever notification was passed.
			if(notifications.Count > 0)
				notifications.Remove(notifications[0]);
			if (notifications.Count > 0)
			{
				ShowAchievementNotification(notifications[0]);
			}
		}
        
        public void ClearNotifications()
        {
            notifications.Clear();
            // The queue is emptied first, so closing the visible popup only unloads its scene and
            // shows nothing after it.
            AchievementNotification notification = GameObject.FindObjectOfType<AchievementNotification>();
            if (notification)
            {
                CloseNotification(notification);
            }

        }

        public void ShowAchievementNotification(Achievement achievement)
        {
            if (achievement)
            {
                SetSelectedItemInCollection(achievement);
                string notificationName = NotificationSceneName;
                // The scene name may contain a [CurrentChapter] placeholder, replaced with
                // GameManager's current chapter name.
                if (notificationName.Contains("[CurrentChapter]"))
                {
                    string chapter = SingletonMB<GameManager>.Instance.GetCurrentChapterName();
                    notificationName = notificationName.Replace("[CurrentChapter]", chapter);
                }
                SingletonMB<SceneManager>.Instance.LoadPanel(notificationName);
            }
        }

	}
}
