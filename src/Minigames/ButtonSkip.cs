/*
 * Turns a ButtonCharge into a minigame skip button. It is usable only while some MinigameObserver
 * under the current level reports that a skip is available, and a click skips every observer that
 * does. Initialize recomputes availability, then the charge time, and only after that runs the
 * base initialization. Difficulty changes, cheat toggles and finished adventure actions all lead
 * back to Initialize.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using PRIRATIX;
using Adv;

namespace Minigames
{
	public class ButtonSkip : ButtonCharge
	{
		/// <summary>
		/// Cached result of the last availability check, compared in OnActionExecuteFinish to
		/// detect a change.
		/// </summary>
		private bool IsAvailable;

		/// <summary>
		/// Charge time per difficulty, indexed by the difficulty's integer value. It must hold at
		/// least one entry whenever a skip is available.
		/// </summary>
		public List<int> DifficultyChargeTimeInSeconds = new List<int>();

		#region MonoMethods
		void OnEnable()
		{
			base.OnEnable ();
			
			GameManager.OnDifficultyChanged += OnDifficultyChanged;
			advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
			CheatsManager.OnCheat += OnCheat;
		}

		void OnDisable()
		{
			base.OnDisable ();
			
			GameManager.OnDifficultyChanged -= OnDifficultyChanged;
			advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
			CheatsManager.OnCheat -= OnCheat;
		}
		#endregion MonoMethods

		void OnCheat(string name, bool bOn)
		{
			Initialize ();
		}

		void OnDifficultyChanged(GameManager.GameDifficulty newDifficulty, GameManager.GameDifficulty oldDifficulty)
		{
			// Clears this button's stored charge state and frame for the scene before
			// re-initializing under the new difficulty.
			Profile.DeleteLocalVar (name + "_BtnChargeState", SceneName);
			Profile.DeleteLocalVar (name + "_ChargeFrame", SceneName);
			Initialize ();
		}

		public override void Initialize ()
		{
			IsAvailable = CheckButtonAvailable ();
			SetupButtonCharge ();
			base.Initialize ();
		}

		void OnActionExecuteFinish(advAction action)
		{
			bool bAvailable = CheckButtonAvailable();
			// Re-initializes only when availability turns from false to true. When it turns false,
			// only the cached flag changes.
			if (bAvailable != IsAvailable)
			{
				IsAvailable = bAvailable;
				if(IsAvailable)
					Initialize();
			}
		}

		/// <summary>
		/// True as soon as one observer reports a skip. False when there is no current level or no
		/// observer does.
		/// </summary>
		bool CheckButtonAvailable()
		{
			bool bAvailable = false;
			RootObject CurLevel = SingletonMB<GameManager>.Instance.GetCurrentLevel();
			if (CurLevel)
			{
				var observers = new List<MinigameObserver>();
				observers.AddRange (CurLevel.GetComponentsInChildren<MinigameObserver>());
				foreach (var obs in observers)
				{
					bAvailable = obs.IsSkipAvailable();
					if (bAvailable)
						break;
				}
			}

			return bAvailable;
		}

		void SetupButtonCharge()
		{
			// 36000 seconds, ten hours, is kept whenever no skip is available.
			ChargeTimeInSeconds = 36000;
			if (IsAvailable)
			{
				if (SingletonMB<CheatsManager>.Instance.GetCheatOn("Debug"))
				{
					ChargeTimeInSeconds = 1;
				}
				else
				{
					int Difficulty = (int) SingletonMB<GameManager>.Instance.GetDifficulty ();
					// Out-of-range difficulties are clamped to the list ends, for example value 5
					// with three entries uses index 2.
					if (Difficulty < 0)
						Difficulty = 0;
					else
					if (Difficulty >= DifficultyChargeTimeInSeconds.Count)
						Difficulty = DifficultyChargeTimeInSeconds.Count-1;
					
					ChargeTimeInSeconds = DifficultyChargeTimeInSeconds [Difficulty];
				}
			}
				
			// Starts disabled in every mode except single-level mode.
			DisableAtStart = !SingletonMB<GameManager>.Instance.IsSingleLevelMode;
		}

		/// <summary>
		/// Calls Skip on every observer that reports a skip as available, not only on the first
		/// one.
		/// </summary>
		protected override void OnClick()
		{
			RootObject CurLevel = SingletonMB<GameManager>.Instance.GetCurrentLevel();
			if (CurLevel)
			{
				var observers = new List<MinigameObserver>();
				observers.AddRange (CurLevel.GetComponentsInChildren<MinigameObserver>());
				foreach (var obs in observers)
				{
					if (obs.IsSkipAvailable())
						obs.Skip();
				}
			}
		}
	}
}
