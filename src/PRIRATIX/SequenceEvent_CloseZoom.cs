/*
 * Sequence step that asks the GameManager singleton to close the zoom named by levelName. It
 * completes in the same call, since Run always returns true.
 */
using System ;
using UnityEngine ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_CloseZoom : SequenceEventBase	 
	{
		//-----------------------------------------
		public string levelName = string.Empty ;

		//-----------------------------------------
		public SequenceEvent_CloseZoom()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_CloseZoom(string _sceneName)
		{
			levelName = _sceneName;
		}
		
		//-----------------------------------------
		public override bool Ready() 
		{
			return true ;
		}

		//-----------------------------------------
		public override bool Run(SequenceMB _sequence)
		{
			SingletonMB<GameManager>.Instance.CloseZoom(levelName);
			
			return true ;
		}
	}
}
