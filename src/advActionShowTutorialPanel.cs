using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System.Collections.Generic;
using System;

[System.Serializable]
public class advActionShowTutorialPanel : AC.Action
{
    [SerializeField]
    public int count;

    [SerializeField]
    public string textID = string.Empty;

    [SerializeField]
    public bool isLoop = true;

    public advActionShowTutorialPanel()
    {
        this.isDisplayed = true;
        title = "Adv: Show tutorial panel";
        numSockets = 0;
    }

    override public float Run(ActionParams param)
    {
        if (textID == string.Empty)
        {
            Debug.LogError("advActionShowTutorialPanel: TextID is not selected!");
        }
        else
        {
            if (count > 0)
            {
                PRIRATIX.GameManager.Instance.ShowTutorialPanel(textID, count, isLoop);
            }
            else {
                PRIRATIX.GameManager.Instance.ShowTutorialPanel(textID);
            }
        }
        return 0f;
    }

#if UNITY_EDITOR
    override public void ShowGUI(List<AC.ActionParameter> parameters)
    {
        PRIRATIX.TutorialPanelIDs currentID = string.IsNullOrEmpty(this.textID) ? default(PRIRATIX.TutorialPanelIDs) : (PRIRATIX.TutorialPanelIDs)Enum.Parse(typeof(PRIRATIX.TutorialPanelIDs), this.textID);
        textID = EditorGUILayout.EnumPopup(new GUIContent("Tutorial_ID", "Tutorial ID"), currentID).ToString();
    }

    override public string SetLabel()
    {
        return string.Empty;
    }
#endif
}
