using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System;

[System.Serializable]
public class advActionBeginTutorial : AC.Action
{
    [SerializeField]
    public string tutorialName = string.Empty;

    public advActionBeginTutorial()
    {
        this.isDisplayed = true;
        title = "Adv: Begin tutorial";
        numSockets = 0;
    }

    override public float Run(ActionParams param)
    {
        PRIRATIX.TutorialsManager.GetInstance().TutorialStart(tutorialName);
        return 0f;
    }
}
