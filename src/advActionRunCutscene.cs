using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System.Collections.Generic;
using System;

[System.Serializable]
public class advActionRunCutscene : AC.Action
{
    public string cutsceneName;

    public advActionRunCutscene ()
	{
		this.isDisplayed = true;
        title = "Adv: Run cutscene by name";
        numSockets = 0;
	}
	
	
	override public float Run (ActionParams param)
	{
        if (cutsceneName.Length > 0)
        {
            PRIRATIX.GameManager.Instance.StartCutscene(cutsceneName, true);
        }
        return 0f;
	}

    override public int End(List<AC.Action> actions)
    {
        return -1;
    }

}
