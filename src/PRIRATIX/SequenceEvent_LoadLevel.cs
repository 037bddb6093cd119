/*
 * Sequence step that asks the GameManager singleton to start the level sceneName. It passes false
 * as the second argument, along with the zoom and unload-all-panels flags. It completes in the
 * same call and does not wait for the load to finish.
 */
using System ;
using UnityEngine ;
using Adv ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_LoadLevel : SequenceEventBase	 
	{
		//-----------------------------------------
		public string sceneName = string.Empty ;
		/// <summary>
		/// Passed to StartLevel as its zoom argument.
		/// </summary>
		public bool bZoom = false;
		
		//-----------------------------------------
		protected bool bUnloadAllPanels = false;
		
		//-----------------------------------------
		public SequenceEvent_LoadLevel()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_LoadLevel(string _sceneName, bool _bZoom, bool _bUnloadAllPanels)
		{
			sceneName = _sceneName;
			bZoom = _bZoom;
			bUnloadAllPanels = _bUnloadAllPanels;
		}
		
		//-----------------------------------------
		public static SequenceEvent_LoadLevel Create(string _sceneName, bool _bZoom, bool _bUnloadAllPanels)
		{
			// Unity ScriptableObjects are made with CreateInstance rather than a constructor, so
			// the arguments are written into the fields afterwards. bUnloadAllPanels is not
			// public, so Create and the constructor are the only ways shown to set it.
			var es = UnityEngine.ScriptableObject.CreateInstance<SequenceEvent_LoadLevel>();			
			es.sceneName = _sceneName ;
			es.bZoom 	 = _bZoom ;
			es.bUnloadAllPanels	= _bUnloadAllPanels ;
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
			SingletonMB<GameManager>.Instance.StartLevel(sceneName, false, bZoom, bUnloadAllPanels);
			return true ;
		}
	}
}
