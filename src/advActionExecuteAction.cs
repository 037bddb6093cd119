using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System;

[System.Serializable]
public class advActionExecuteAction : AC.Action
{
    [SerializeField]
    public Adv.advActionMB action;

    public advActionExecuteAction ()
	{
		this.isDisplayed = true;
		title = "Adv: Execute action";
        numSockets = 0;
	}
	
	
	override public float Run (ActionParams param)
	{
        if (action != null) {
            action.Execute();
        }
        return 0f;
	}
}
