/*
 * Sequence step that starts a Fader in one direction and holds the sequence until that fader
 * reports its end. Run remembers the SequenceMB and subscribes OnFaderEnd to the fader's
 * OnFadeEnd. When the matching fader fires, the handler ends the step and unsubscribes. Create
 * makes the step with ScriptableObject.CreateInstance and fills its fields afterwards.
 */
using System ;
using UnityEngine ;

namespace PRIRATIX
{
	[Serializable]
	public class SequenceEvent_Fader : SequenceEventBase	 
	{
		//-----------------------------------------
		Fader fader ;
		
		//-----------------------------------------
		SequenceMB sequence ;

		//-----------------------------------------
		public bool isFadeIn = true ;

		//-----------------------------------------
		public SequenceEvent_Fader()
		{
		}
		
		//-----------------------------------------
		public SequenceEvent_Fader(Fader _fader, bool _isFadeIn)
		{
			fader = _fader ;
			isFadeIn = _isFadeIn ;
		}
		
		//-----------------------------------------
		public static SequenceEvent_Fader Create(Fader _fader, bool _isFadeIn)
		{
			var es = UnityEngine.ScriptableObject.CreateInstance<SequenceEvent_Fader>();			
			es.fader = _fader ;
			es.isFadeIn = _isFadeIn ;
			return es;
		}

		//-----------------------------------------
		public void SetFader(Fader _fader)
		{
			fader = _fader ;
		}
		
		//-----------------------------------------
		public override bool Ready() 
		{
			return true ;
		}

		//-----------------------------------------
		public override bool Run(SequenceMB _sequence)
		{
			// Returning false keeps the step open until OnFaderEnd; with no fader, the step
			// completes at once.
			if (fader != null)
			{
				// Passes 1 for a fade-in and -1 for a fade-out.
				fader.BeginFade(isFadeIn ? 1 : -1);
				fader.OnFadeEnd += OnFaderEnd ;
			}
			sequence = _sequence ;
			
			return fader == null ;
		}

		//-----------------------------------------
		public void OnFaderEnd(Fader _fader)
		{
			// Ignores calls from any fader other than the current one, for example after SetFader
			// has swapped it.
			if (fader != null && _fader == fader)
			{
				if (sequence != null)
				{
					sequence.EventEnd(this);
				}
				fader.OnFadeEnd -= OnFaderEnd ;
			}
		}
	}
}
