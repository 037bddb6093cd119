/*
 * Sequence step that loads the panel sceneName and can first unload all scenes. With bFader set it
 * does not load directly. Instead it builds a new three-step Sequence that shares one Fader: fade
 * in, a copy of this step without the fader, then fade out. It starts that sequence and completes
 * at once, so the outer sequence does not wait for the fade.
 */
using System ;
using UnityEngine ;
using Adv ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_LoadPanel : SequenceEventBase	 
	{
		//-----------------------------------------
		public string sceneName = string.Empty ;
		public bool bFader = false ;
		
		//-----------------------------------------
		public bool bUnloadAllScenes = false ;
		public bool bUnloadGameMenu = false ;
		
		//-----------------------------------------
		public SequenceEvent_LoadPanel()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_LoadPanel(string _sceneName, bool _bFader, bool _bUnloadAllScenes)
		{
			sceneName = _sceneName ;
			bFader = _bFader ;
			bUnloadAllScenes = _bUnloadAllScenes ;
		}
		
		//-----------------------------------------
		public static SequenceEvent_LoadPanel Create(string _sceneName, bool _bFader, bool _bUnloadAllPanels = false, bool _bUloadMenu = false)
		{
			var es = UnityEngine.ScriptableObject.CreateInstance<SequenceEvent_LoadPanel>();			
			es.sceneName = _sceneName ;
			es.bFader = _bFader ;
			// Create's _bUnloadAllPanels argument sets bUnloadAllScenes.
			es.bUnloadAllScenes	= _bUnloadAllPanels ;
			es.bUnloadGameMenu = _bUloadMenu ;
			return es;
		}
		
		//-----------------------------------------
		public override bool Ready() 
		{
			return true ;
		}

		//-----------------------------------------
		public override bool Run(SequenceMB _sequence)
		{
			if (bFader)
			{
				Sequence sequence = UnityEngine.ScriptableObject.CreateInstance<Sequence>();
				if (sequence)
				{
					Fader fader = Fader.Create();
					sequence.AddSequenceEvent(SequenceEvent_Fader.Create(fader, true));
					// The copy has bFader off, so when the inner sequence runs it takes the direct
					// path instead of building another faded sequence.
					sequence.AddSequenceEvent(Create(sceneName, false, bUnloadAllScenes, bUnloadGameMenu));
					sequence.AddSequenceEvent(SequenceEvent_Fader.Create(fader, false));
					
					SequenceMB instance = SequenceMB.Create(sequence);
					if (instance)
					{
						instance.Run();
					}
				}
			}
			else
			{
				if (bUnloadAllScenes)
				{
					// Single-level mode forces the menu to be unloaded too. This writes the field,
					// so the step keeps that setting on later runs.
					if(SingletonMB<GameManager>.Instance.IsSingleLevelMode)
					{
						bUnloadGameMenu = true;
					}

					// When the menu scene is kept, it is hidden rather than unloaded.
					if (!bUnloadGameMenu)
					{
						SingletonMB<advGameplayMenuManager>.Instance.SetMenuVisible(false);
					}
					// Forced, so every non-singleton scene, except the menu when it is kept, is
					// destroyed before the panel load is requested.
					SingletonMB<SceneManager>.Instance.UnloadAllScenes(bUnloadGameMenu);
				}
				SingletonMB<SceneManager>.Instance.LoadPanel(sceneName);
			}
			return true ;
		}
	}
}
