/*
 * Tracks a minigame that counts as won once one named adventure action, FinishAction, has been
 * executed, and grants achievements when it is won. When the minigame is activated,
 * SetMinigameActive stores Stage as the saved stage and checks whether FinishAction already ran,
 * either in this scene or in a scene reached through a zoom action. It then subscribes once to
 * hints and checks the win state. Each executed action afterwards re-runs that check. A win saves
 * Stage + 1, and Win reads the child timer and the saved hint flag to pick achievements.
 */
using Adv;
using PRIRATIX;
using System.Collections.Generic;
using UnityEngine;

namespace Minigames
{
	public class AHOController : MinigameController
	{
		[Tooltip("Объект с текстом - инструкцией для АХО.")]
		public GameObject AHOLabel;
		[Tooltip("Имя сцены (локации) для профиля (для сохранения переменных)")]
		public string ProfileSceneName = string.Empty;
		[Tooltip("Stage для АХО (т.н. заход). Начинается с 0.")]
		public int Stage = 0;
		[Tooltip("Последнее действие из цепочки, которое нужно выполнить для завершения АХО.")]
		public string FinishAction = string.Empty;

		/// <summary>
		/// Filled on the first read of SceneName from the transform and reused after that.
		/// </summary>
		private string _SceneName;

		private bool IsFinishActionExecuted = false;
		/// <summary>
		/// Keeps the hint subscription to one. The subscription lasts until OnDestroy, while the
		/// action subscription follows enable and disable.
		/// </summary>
		private bool bSubscribedOnHint = false;
		
		protected string SceneName
		{
			get
			{
				if(_SceneName == null)
				{
					_SceneName = PRIRATIX.SceneManager.GetSceneName(transform);
				}
				return _SceneName;
			}
		}
		
		public int CurrentStage
		{
			set
			{
				// An empty ProfileSceneName makes "_HO_Stage_" fall back to the transform's scene.
				// HintUsed always uses SceneName.
				string sceneName = ProfileSceneName != string.Empty ? ProfileSceneName : SceneName;
				Profile.SaveLocalVar<int>("_HO_Stage_", value, sceneName);
			}
		}
		
		public bool HintUsed
		{
			get
			{
				// The existence check makes a never-saved flag read as false. The key holds the
				// GameObject name, so objects with the same name in one scene share it.
				return Profile.IsLocalVarExist(name + "_HintUsed_", SceneName) && 
					Profile.LoadLocalVar<bool>(name + "_HintUsed_", SceneName);
			}
			set
			{
				Profile.SaveLocalVar<bool>(name + "_HintUsed_", value, SceneName);
			}
		}
		
		protected void OnEnable()
		{
			base.OnEnable ();

			advActionsManager.OnActionExecute += OnActionExecute;
		}
		
		protected void OnDisable()
		{
			base.OnDisable ();

			advActionsManager.OnActionExecute -= OnActionExecute;
		}

		protected void OnDestroy()
		{
			base.OnDestroy ();

			if(bSubscribedOnHint)
				advMap.OnHint -= HandleOnHint;
		}

		protected virtual void OnActionExecute(advAction action)
		{
			// A null action only triggers the check below. Names must match exactly.
			if(action && action.Name == FinishAction){
				IsFinishActionExecuted = true;
			}
			
			// The check runs after every executed action, not only after the finish action.
			CheckWinState();
		}
		
		protected override void CheckWinState()
		{
			if(!IsActive())
				return;
			
			SetWinState(IsFinishActionExecuted);

			if(IsFinishActionExecuted)
			{
				// For example, Stage 0 saves 1. The stage is written only on a win.
				CurrentStage = Stage + 1;
			}
		}

		public override void SetMinigameActive(bool bActive)
		{
			if(bActive)
			{
				CurrentStage = Stage;
			}

			// The flag is recomputed on both activation and deactivation, so a finish action
			// executed earlier still counts.
			IsFinishActionExecuted = CheckFinisActionExecuted();
			
			if(bActive && !bSubscribedOnHint)
			{
				advMap.OnHint += HandleOnHint;
				bSubscribedOnHint = true;
			}
			CheckWinState();
		}

		private void HandleOnHint(GameObject target, GameObject item, bool bMove)
		{
			// Hints fired while the "Auto" cheat is on leave the flag untouched.
			if(!PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.GetCheatOn("Auto"))
				HintUsed = true;
		}
		
		private bool CheckFinisActionExecuted()
		{
			bool bRet = false;
			
			advAction action = advActionsManager.GetInstance().GetAction(PRIRATIX.SceneManager.GetSceneName(transform), FinishAction);
			if(action)
			{
				bRet = action.GetExecuted();
			}
			else
			{
				// Fallback: the first advActionMB with bMoveZoom whose MoveToSceneName holds
				// FinishAction decides the result. If none does, the result is false.
				List<advActionMB> list = new List<advActionMB> (GameObject.FindObjectsOfType<advActionMB>());
				foreach(advActionMB actMB in list)
				{
					if(!actMB.Action || !actMB.Action.bMoveZoom)
						continue;
					
					action = advActionsManager.GetInstance().GetAction(actMB.Action.MoveToSceneName, FinishAction);
					if(action)
					{
						bRet = action.GetExecuted();
						break;
					}
				}
			}
			
			return bRet;
		}

		/// <summary>
		/// Win this instance.
		/// </summary>
		public override YieldInstruction Win()
		{
			// With no TimeCounter in the children, the time stays 0 and passes the 120-second
			// test.
			float timeCount = 0.0f;
			{
				PRIRATIX.TimeCounter cnt = GetComponentInChildren<PRIRATIX.TimeCounter>();
				if(cnt)
					timeCount = cnt.GetTime();
			}

			//Ачивка: пройти АХО за 2 минуты
			if (timeCount <= 120.0f && !PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode)
			{
				PRIRATIX.Achievements.GetInstance().SetItemCollected("HO_FinishTime", true);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_FinishTime_Several", 1);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_FinishTime_All", 1);
			}

			//Ачивка: Решить АХО без подсказки.
			if(!HintUsed && !PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode)
			{
				PRIRATIX.Achievements.GetInstance().SetItemCollected("HO_WithoutHint", true);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_WithoutHint_Several", 1);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_WithoutHint_All", 1);
			}

			// Each achievement block is skipped in single-level mode.
			return OnWin ();
		}
	}
}
