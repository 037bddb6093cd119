/*
 * Ordered list of tutorial stages with at most one current stage, shown and closed through
 * TutorialStage as the tutorial starts, moves and closes. The current stage is not serialized and
 * starts as null. Whether the tutorial has been finished is stored in Profile under its name plus
 * "_Ended".
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace PRIRATIX {
	[Serializable]
	public class Tutorial : ScriptableObject
	{
		[SerializeField] protected string _tutotialName = "New tutorial";
		[SerializeField] List<TutorialStage> TutorialStages = new List<TutorialStage>();
		[NonSerialized] TutorialStage CurrentStage = null;
		
		public string TutorialName
		{
			get
			{
				return _tutotialName;
			}
			set
			{
				if (_tutotialName != value)
				{
					_tutotialName = value;
				}
			}
		}

		//Возвращает ссылку на один из стэйтов
		public TutorialStage GetTutorialStage(int index)
		{
			if (index < 0 || index >= TutorialStages.Count)
			{
				Debug.LogError("Tutorial::GetState: Index out of range!");
				return null;
			}
			
			return TutorialStages[index];
		}

		public List<TutorialStage> GetAllTutorialStages()
		{
			// Returns the live list, so changes made by the caller alter the tutorial's stages.
			return TutorialStages;
		}


		public bool Ended
		{
			get
			{
				bool bEnded = false;
				// A tutorial never marked defaults to not ended.
				if ( Profile.IsGlobalVarExist(_tutotialName+"_Ended", false) )
				{
					bEnded = Profile.LoadGlobalVar<bool>(_tutotialName+"_Ended", false);
				}

				return bEnded;
			}

			set
			{
				Profile.SaveGlobalVar<bool>(_tutotialName+"_Ended", value , false);
			}
		}
		
		public bool Start()
		{
			bool result = false;
			
			// Closing first keeps an earlier stage instance from staying on screen when
			// restarting.
			Close();
			
			if (TutorialStages.Count > 0)
			{
				CurrentStage = TutorialStages[0];
				CurrentStage.Show();
				result = true;
			}
			
			// False for a tutorial with no stages, which is then left with no current stage.
			return result;
		}

		public bool StartAtStage(int stageIndex)
		{
			bool result = false;
			
			Close();
			
			if (stageIndex >= 0 && stageIndex < TutorialStages.Count)
			{
				CurrentStage = TutorialStages[stageIndex];
				CurrentStage.Show();
				result = true;
			}
			
			return result;
		}

		public void End()
		{
			// Marks the tutorial finished before closing its stage; the flag persists even if the
			// tutorial is started again.
			Ended = true;
			Close();
		}
		
		public int GetCurrentStage()
		{
			int index =  -1;
			if (CurrentStage != null)
			{
				index = GetStageIndex(CurrentStage);
			}
			return index;
		}
		
		public void NextStage()
		{
			if (CurrentStage != null)
			{
				CurrentStage.Close();
				int index = GetStageIndex(CurrentStage);
				
				if (index >= 0)
				{
					// Moving past either end leaves CurrentStage null, so GetCurrentStage returns
					// -1: with three stages, NextStage from index 2 asks for index 3 and gets
					// null, and PrevStage from index 0 does the same.
					CurrentStage = GetStage(++index);
					if (CurrentStage!=null)
					{
						CurrentStage.Show();
					}
				}
			}
		}
		
		public void PrevStage()
		{
			if (CurrentStage != null)
			{
				CurrentStage.Close();
				int index = GetStageIndex(CurrentStage);
				
				if (index >= 0)
				{
					CurrentStage = GetStage(--index);
					if (CurrentStage!=null)
					{
						CurrentStage.Show();
					}
				}
			}
		}

		public void Close()
		{
			if (CurrentStage!=null)
			{
				CurrentStage.Close();
				CurrentStage = null;
			}
		}
		
		//Возвращает номер стэйта в списке или -1 
		int GetStageIndex(TutorialStage stage)
		{
			int index = -1;
			
			for(int i = 0; i < TutorialStages.Count; i++)
			{
				if (TutorialStages[i] == stage)
				{
					index = i;
					break;
				}
			}
			return index;
		}
		
		//Возвращает стэйт по индексу в списке или null
		TutorialStage GetStage(int index)
		{
			TutorialStage result = null;
			if((index >= 0) && (index < TutorialStages.Count))
			{
				result = TutorialStages[index];
			}
			return result;
		}
		
		public int GetNumStages()
		{
			int length = 0;
			if (TutorialStages != null)
			{
				length = TutorialStages.Count;
			}
			return length;
		}
	}
}
