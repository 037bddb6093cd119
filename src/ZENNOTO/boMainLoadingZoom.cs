/*
 * Unloads its own scene after a video ends, then activates the main menu's Animations object. The
 * end is detected either after a fixed Duration or when the Video reports it. A 0.05 second pause
 * separates the end of the video from the unload.
 */
using UnityEngine;
using System.Collections;

namespace ZENNOTO
{
	public class boMainLoadingZoom : MonoBehaviour
	{
		public PRIRATIX.Video video;

		[Tooltip("Включить фиксированную длительность видео.")]
		public bool FixedDuration;
		
		[Tooltip("Фиксированная длительность видео.")]
		public float Duration;
		
		// Use this for initialization
		void Start () 
		{	
			// FixedDuration takes priority. With it off and no video assigned, this component
			// never unloads the scene.
			if(FixedDuration)
			{
				StartCoroutine(WaitForVideoEnd(Duration));
			}
			else if(video)
			{
				video.WaitForVideoEnd(delegate()
				                      {
					OnVideoEnd();
				});
			}
		}
		
		private IEnumerator WaitForVideoEnd(float wait_time_in_sec)
		{			
			yield return new WaitForSeconds(wait_time_in_sec);
			
			OnVideoEnd();
		}
			
		private void OnVideoEnd()
		{
			StartCoroutine(Unload(0.05f));
		}

		private IEnumerator Unload(float pause_in_seconds)
		{
			yield return new WaitForSeconds(pause_in_seconds);
			
			PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.UnloadScene(PRIRATIX.SceneManager.GetSceneName(transform));

			boMainMenu menu = FindObjectOfType<boMainMenu>();
			if(menu && menu.Animations)
			{
				menu.Animations.SetActive(true);
			}
		}
	}
}
