using System ;
using UnityEngine ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_Pause : SequenceEventBase	 
	{
		public float pauseTime ;
		
		private float timeCounter;
		private SequenceMB sequence ;
		
		//-----------------------------------------
		public SequenceEvent_Pause()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_Pause(float _pauseTime)
		{
			pauseTime = _pauseTime ;
		}
		
		//-----------------------------------------
		public override bool Ready() 
		{
			return true ;
		}

		//-----------------------------------------
		public override bool Run(SequenceMB _sequence)
		{
			sequence = _sequence;
			// Counts down from pauseTime; a zero or negative time is raised to the smallest positive
			// value, so the step ends on the next Update.
			timeCounter = Mathf.Max(pauseTime, float.Epsilon) ;
			return false ;
		}
		
		//-----------------------------------------
		public override void Update()
		{
			if (timeCounter > 0.0f)
			{
				timeCounter -= Time.deltaTime;
				// The end is sent once, on the frame the counter crosses zero.
				if (timeCounter <= 0.0f)
				{
					sequence.EventEnd(this) ;
				}
			}
		}
	}
}
