using UnityEngine;
using System.Collections;
using PRIRATIX;

namespace ZENNOTO {

	public class boFigurineInfo : MonoBehaviour
	{
		private const float closeAnimTime = 2.0f;	//В секундах

		public Animator animator;

		// Use this for initialization
		void Start () 
		{
			if(animator == null) {
				animator = GetComponent<Animator>();
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}

		/// <summary>
		/// Without an animator the panel closes at once. Otherwise it waits a fixed 2 seconds, so
		/// closeAnimTime must cover the length of the Closing animation.
		/// </summary>
		public void CloseClick()
		{
			if(animator == null) {
				ClosePanel();
				return;
			}

			animator.SetBool("Closing", true);
			StartCoroutine(WaitAnimationEndAndClose(closeAnimTime));	//Можно реализовать ожидание через Animation Event, но добавляем состояние в стейтмашину, которое избыточно
		}

		IEnumerator WaitAnimationEndAndClose(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			ClosePanel();
		}

		/// <summary>
		/// Unloads the scene that this object belongs to.
		/// </summary>
		public void ClosePanel()
		{
			SceneManager.Instance.UnloadScene(SceneManager.GetSceneName(transform), false);
		}
	}
}
