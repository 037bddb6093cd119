using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System.Collections.Generic;
using AC;

[System.Serializable]
public class ActionTemplate : Action
{
	public ActionTemplate ()
	{
		this.isDisplayed = true;
		title = "Action: Template";
	}
	
	
	override public float Run (Action.ActionParams param)
	{
		if (!isRunning){
			isRunning = true;
			return defaultPauseTime;
		}
		
		// Main code goes here
		
		isRunning = false;
		return 0f;
	}
	
	
	#if UNITY_EDITOR
	
	override public void ShowGUI(List<ActionParameter> parameters)
	{
		// Action-specific Editor GUI code goes here
		
	}
	
	
	override public string SetLabel ()
	{
		// Return a string used to describe the specific action's job (appears in ActionList Editor)
		return string.Empty;
	}
	
	#endif
}
