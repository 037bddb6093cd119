/*
 * Popup that waits StandTime seconds after Start, then asks Achievements to close it and show the
 * next queued one.
 */
using UnityEngine;
using System.Collections;

namespace PRIRATIX{
	public class AchievementNotification : MonoBehaviour
	{
		public float StandTime = 3f;

		void Start()
		{
			StartCoroutine(CloseAfterStandTime());
		}
		
		IEnumerator CloseAfterStandTime()
		{
			yield return new WaitForSeconds(StandTime);
			
			Close();
		}
		
		public void Close()
		{
			Achievements.GetInstance().CloseNotification(this);
		}
	}
}
