/*
 * Asset that owns all tutorials, runs at most one at a time through StartedTutorial, and announces
 * start, close, end and stage changes on static events. Ending and closing clear StartedTutorial
 * before closing the tutorial and raising events, so handlers see no tutorial running. Ending
 * marks the tutorial finished in Profile; closing does so only when it was on its last stage or
 * had moved past it. Successful starts, stage moves and ends reset the player cursor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX 
{
	[System.Serializable]
	public class TutorialsManager : ScriptableObject
	{
		public delegate void TutorialHandler(Tutorial tutorial);
		/// <summary>
		/// newStage and oldStage are stage indexes, with -1 as oldStage when a tutorial has just
		/// started.
		/// </summary>
		public delegate void TutorialChangeStageHandler(Tutorial tutorial, int newStage, int oldStage);
		public static event TutorialHandler OnTutorialStart;
		public static event TutorialHandler OnTutorialClose;
		public static event TutorialHandler OnTutorialEnd;
		public static event TutorialChangeStageHandler OnTutorialStageChanged;

		[SerializeField] List<Tutorial> Tutorials = new List<Tutorial>();
		[System.NonSerialized]Tutorial StartedTutorial = null;
		
		private TutorialsManager()
		{
			// Each constructed instance records itself; GetInstance falls back to the reference
			// held by AdvGame when none is stored.
			_instance = this;
		}

		static TutorialsManager _instance;

		public static TutorialsManager GetInstance()
		{
			if(!_instance)
				_instance = AdvGame.GetReferences().tutorialManager;
			if(!_instance && _instance==null)
				Debug.LogError("Не задан Tutorial Manager", AdvGame.GetReferences());

			return _instance;
		}
	
		public static Tutorial GetTutorial(string tutorialName)
		{
			// Returns the first tutorial whose name matches, or null.
			List<Tutorial> tutorialsList = GetInstance().Tutorials;
			foreach(Tutorial tutorial in tutorialsList )
			{
				if (tutorial.TutorialName == tutorialName)
				{
					return tutorial;
				}
			}
			return null;
		}
		
		public static List<Tutorial> GetAllTutorials()
		{
			return GetInstance().Tutorials;
		}

		public bool SetTutorialEnded(string tutorialName, bool bEnded)
		{
			bool result = false;
			
			Tutorial tutorial = GetTutorial(tutorialName);
			if (tutorial!=null)
			{
				tutorial.Ended = bEnded;
				result = true;
			}
			return result;
		}
		
		public bool IsTutorialEnded(string tutorialName)
		{
			bool result = false;
			
			Tutorial tutorial = GetTutorial(tutorialName);
			if (tutorial!=null)
			{
				result = tutorial.Ended;
			}
			return result;
		}

		public bool TutorialStart(string tutorialName)
		{
			bool result = false;
			
			// Starting ends whatever tutorial was running, which marks that one finished, while
			// TutorialStartAtStage only closes it.
			TutorialEnd();

			StartedTutorial = GetTutorial(tutorialName);
			if (StartedTutorial != null)
			{
				result = StartedTutorial.Start();
			}

			if(result)
			{
				if(OnTutorialStart != null)
					OnTutorialStart(StartedTutorial);

				if(OnTutorialStageChanged != null)
					OnTutorialStageChanged(StartedTutorial, 0, -1);

				PlayerCursor.ResetCursor();
			}
			
			return result;
		}

		public bool TutorialStartAtStage( string tutorialName, int stageIndex )
		{
			bool result = false;
			TutorialClose();
			
			StartedTutorial = GetTutorial(tutorialName);
			if (StartedTutorial != null)
			{
				result = StartedTutorial.StartAtStage(stageIndex);
			}
			
			if(result)
			{
				if(OnTutorialStart != null)
					OnTutorialStart(StartedTutorial);

				if(OnTutorialStageChanged != null)
					OnTutorialStageChanged(StartedTutorial, stageIndex, -1);

				PlayerCursor.ResetCursor();
			}
			
			return result;
		}

		public bool TutorialEnd()
		{
			bool result = false;

			if (StartedTutorial != null)
			{
				Tutorial tut = StartedTutorial;
				// Clearing the field first means IsTutorialStarted is false inside the close and
				// end handlers.
				StartedTutorial = null;
				_TutorialClose(tut);
				// End closes again, but the stage is already gone, so only the Ended flag changes
				// here.
				tut.End();

				if(OnTutorialEnd != null)
					OnTutorialEnd(tut);

				result = true;
			}

			if(result)
			{
				PlayerCursor.ResetCursor();
			}
			
			return result;
		}

		bool _TutorialEnd(Tutorial tut)
		{
			bool result = false;
			
			if (tut != null)
			{
				tut.End();
				
				if(OnTutorialEnd != null)
					OnTutorialEnd(tut);
				
				result = true;
			}
			
			if(result)
			{
				PlayerCursor.ResetCursor();
			}
			
			return result;
		}

		public bool TutorialSkip()
		{
			// Skipping is the same as ending, so a skipped tutorial also counts as finished.
			return TutorialEnd();
		}

		public bool TutorialClose()
		{
			bool result = false;
	
			if (StartedTutorial != null)
			{
				// Stage and count are read before Close, which sets the current stage back to -1.
				int curStage = StartedTutorial.GetCurrentStage();
				int nNumStages = StartedTutorial.GetNumStages();

				Tutorial tut = StartedTutorial;
				StartedTutorial = null;
				tut.Close();

				if(OnTutorialClose != null)
					OnTutorialClose(tut);

				// Closing on the last stage, or after moving past the end (current stage -1),
				// also counts as finishing.
				if(curStage >= nNumStages-1 || curStage == -1)
				{
					// With four stages, closing at index 3 ends the tutorial, while closing at
					// index 1 only closes it.
					_TutorialEnd(tut);
				}
			}
			
			if(result)
			{
				PlayerCursor.ResetCursor();
			}
			
			return result;
		}

		bool _TutorialClose(Tutorial tut)
		{
			bool result = false;
			
			if (tut != null)
			{
				tut.Close();

				if(OnTutorialClose != null)
					OnTutorialClose(tut);
			}
			
			if(result)
			{
				PlayerCursor.ResetCursor();
			}
			
			return result;
		}

		public int TutorialCurrentStage()
		{
			int result = -1;
			
			if (StartedTutorial != null)
			{
				result = StartedTutorial.GetCurrentStage();
			}
			
			return result;
		}

		public bool TutorialNextStage()
		{
			bool result = false;
			
			if (StartedTutorial != null)
			{
				StartedTutorial.NextStage();
				result = true;
			}
			
			if(result)
			{
				if(OnTutorialStageChanged != null)
					OnTutorialStageChanged(StartedTutorial, StartedTutorial.GetCurrentStage(), StartedTutorial.GetCurrentStage()-1);

				PlayerCursor.ResetCursor();
			}
			
			return result;
		}

		public bool TutorialPrevStage()
		{
			bool result = false;
			
			if (StartedTutorial != null)
			{
				StartedTutorial.PrevStage();
				result = true;
			}
			
			if(result)
			{
				if(OnTutorialStageChanged != null)
					OnTutorialStageChanged(StartedTutorial, StartedTutorial.GetCurrentStage(), StartedTutorial.GetCurrentStage()+1);

				PlayerCursor.ResetCursor();
			}
			
			return result;
		}
		
		public bool IsTutorialStarted()
		{
			return (StartedTutorial != null);
		}
		
		public bool IsTutorialStarted( string tutoialName )
		{
			// Matches by name, so another tutorial asset with the same name also counts as
			// started.
			return (StartedTutorial != null && StartedTutorial.TutorialName == tutoialName);	
		}
	}
}
