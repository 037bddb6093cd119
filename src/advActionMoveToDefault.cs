using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System.Collections.Generic;
using System;

[System.Serializable]
public class advActionMoveToDefault : AC.Action
{
	public bool bZoom;

    public advActionMoveToDefault ()
	{
		this.isDisplayed = true;
		title = "Adv: Change Scene (default)";
        numSockets = 0;
	}
	
	
	override public float Run (ActionParams param)
	{
        Adv.advInteraction interaction = param.ActionList as Adv.advInteraction;
        if (interaction == null) {
            Debug.LogError("advActionMoveToDefault.Run: interaction == null");
            return 0f;
        }
        if (interaction.Action == null)
        {
            Debug.LogError("advActionMoveToDefault.Run: interaction.Action == null", interaction);
            return 0f;
        }
        if (interaction.Action.Action == null)
        {
            Debug.LogError("advActionMoveToDefault.Run: interaction.Action.Action == null", interaction.Action);
            return 0f;
        }
        if (interaction.Action.Action.MoveToSceneName == null ||
            interaction.Action.Action.MoveToSceneName == "NULL")
        {
            Debug.LogError("advActionMoveToDefault.Run: interaction.Action.Action.MoveToSceneName = NULL", interaction.Action);
            return 0f;
        }
        string sceneName = interaction.Action.Action.MoveToSceneName;
        if (sceneName.Length > 0 && sceneName != "NULL")
        {
			PRIRATIX.GameManager.Instance.StartLevel(sceneName,!this.bZoom,this.bZoom,false);
        }
		return 0f;
	}

    override public int End(List<AC.Action> actions)
    {
        return -1;
    }

}
