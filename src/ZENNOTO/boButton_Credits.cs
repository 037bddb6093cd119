using UnityEngine;

namespace ZENNOTO
{
	public class boButton_Credits : PRIRATIX.ButtonBase 
	{	
		protected override void OnClick() 
		{
			PRIRATIX.Sequence sequence = ScriptableObject.CreateInstance<PRIRATIX.Sequence>();
			if(sequence)
			{
				// Загружаем сцену с титрами.
				sequence.AddSequenceEvent( PRIRATIX.SequenceEvent_RunCutscene.Create("Main_Credits") );
				// Выгружаем фейдим фейдом меню и панель опций, заодно выгружаем нафиг
				sequence.AddSequenceEvent( PRIRATIX.SequenceEvent_LoadPanel.Create("MainMenu", false, true, false) );
				sequence.AddSequenceEvent( PRIRATIX.SequenceEvent_LoadPanel.Create("Options", false) );

				PRIRATIX.SequenceMB seq_mb = PRIRATIX.SequenceMB.Create(sequence);
				if(seq_mb)
				{
					seq_mb.Run();
				}
			}
		}
	}
}
