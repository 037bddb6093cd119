using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System.Collections.Generic;
using System;

[System.Serializable]
public class advActionRunSequence : AC.Action
{
    [SerializeField]
    public PRIRATIX.Sequence sequence;

    public advActionRunSequence ()
	{
		this.isDisplayed = true;
		title = "Adv: Run sequence";
        numSockets = 0;
	}
	
	
	override public float Run (ActionParams param)
	{
        if (sequence != null)
        {
            PRIRATIX.SequenceMB sequenceMB = PRIRATIX.SequenceMB.Create(sequence);
            if (sequenceMB)
            {
                sequenceMB.Run();
            }
        }
        return 0f;
	}

    override public int End(List<AC.Action> actions)
    {
        return -1;
    }

}
