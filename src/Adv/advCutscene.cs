using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;

namespace Adv
{
	public class advCutscene : MonoBehaviour 
	{
		public delegate void EndHandler(advCutscene cutScene, bool isSkip);
		public static event EndHandler OnCutsceneEndBroadcast;
		public event EndHandler2 OnCutsceneEnd;
		public delegate void EndHandler2(advCutscene cutScene, bool isSkip);

		private bool CutsceneEnded = false;

		[Tooltip("Включить фиксированную длительность катсцены (длительность не будет зависеть от длительности анимаций и видео).")]
		public bool FixedDuration;
		[Tooltip("Фиксированная длительность катсцены.")]
		public float Duration;

		public string InterfaceSceneName = "Movie_widescreen";
		public List<Video> Videos = new List<Video>();
		public List<gzEffect> Effects = new List<gzEffect>();

		[Tooltip("Прятать кнопку скипа. Она будет показываться только при клике на экран.")]
		public bool HideSkipButton = true;
		[Tooltip("К-во кликов, после которого кнопка скип буде показана. Параметр играет роль только при HideSkipButton = true.")]
		public int ShowSkipAfterClicks = 1;
		[Tooltip("Время в секундах, по истечении которого кнопка скип буде показана. Параметр играет роль только при HideSkipButton = true.")]
		public float ShowSkipAfterSeconds = 30;

		private void Start()
		{
			// An empty name skips loading the interface panel.
			if (InterfaceSceneName != string.Empty)
			{
				SingletonMB<SceneManager>.Instance.LoadPanel(InterfaceSceneName);
			}

			// Empty lists are filled from components on this object, so lists set in the Inspector
			// take priority.
			if (Videos.Count == 0)
			{
				Videos.AddRange(gameObject.GetComponents<Video>());
			}
			if (Effects.Count == 0)
			{
                Effects.AddRange(gameObject.GetComponents<gzEffect>());
			}

            foreach(gzEffect effect in Effects)
            {
                effect.InitializeVariables(false);
            }

			// With no videos or effects and FixedDuration off, the cutscene ends after waiting on
			// an empty set.
			StartCoroutine(EndCoroutine());

			advGameplayMenuManager.Instance.SetMenuVisible(false);
		}

		private void StopAllVideos()
		{
			foreach (Video video in Videos)
			{
				video.Stop();
			}
		}

		private void StopAllEffects()
		{
			foreach (gzEffect effect in Effects)
			{
				effect.StopEffect();
			}
		}

		// Вызывает конец катсцены
		private void CutsceneEnd(bool isSkip)
		{
			// Вызываем делегат
			if (OnCutsceneEnd != null)
			{
				OnCutsceneEnd(this, isSkip);
			}

			if (OnCutsceneEndBroadcast != null)
			{
				OnCutsceneEndBroadcast(this, isSkip);
			}
			// Set after the handlers run, so a handler that calls CutsceneSkip still reaches
			// CutsceneEnd a second time.
			CutsceneEnded = true;
		}

		// Пропускает катсцену
		public void CutsceneSkip()
		{
			// Media is stopped and skip events are raised before the end events; end events carry
			// isSkip = true.
			StopAllVideos();
			StopAllEffects();
			SoundManager.Instance.StopAll();

			// Вызываем делегат
			if (OnCutsceneSkip != null)
			{
				OnCutsceneSkip(this);
			}

			if (OnCutsceneSkipBroadcast != null)
			{
				OnCutsceneSkipBroadcast(this);
			}

			// Keeps an already ended cutscene from raising its end events again on skip.
			if (!CutsceneEnded)
			{
				CutsceneEnd(true);
			}
		}
		public delegate void SkipHandler(advCutscene cutScene);
		public static event SkipHandler OnCutsceneSkip;
		public delegate void SkipHandler2(advCutscene cutScene);
		public static event SkipHandler2 OnCutsceneSkipBroadcast;

		private IEnumerator EndCoroutine()
		{
			if (FixedDuration)
			{
				// Videos and effects are ignored; they may still be playing when the end events
				// fire.
				yield return new WaitForSeconds(Duration);
			}
			else
			{
				// Если длительность катсцены не задана фиксированная, то ждём авто завершения анимаций и роликов

				List<YieldInstruction> coroutines = new List<YieldInstruction>();
				for (int i = 0; i < Videos.Count; i++)
				{
					coroutines.Add(Videos[i].WaitForVideoEnd());
				}
				foreach (gzEffect effect in Effects)
				{
					coroutines.Add(effect.WaitForAnimation());
				}
				// Ожидаем завершения всех роликов и анимаций
				yield return this.WaitForCoroutines(coroutines.ToArray());
			}
			CutsceneEnd(false);
		}

	}
}
