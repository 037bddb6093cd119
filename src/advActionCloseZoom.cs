using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System.Collections.Generic;
using System;

[System.Serializable]
public class advActionCloseZoom : AC.Action
{
    public bool Hide;

    public advActionCloseZoom()
    {
        this.isDisplayed = true;
        title = "Adv: Close Zoom";
        numSockets = 0;
    }

    override public float Run(ActionParams param)
    {
        Adv.advInteraction interaction = param.ActionList as Adv.advInteraction;
        string szzKey = interaction.transform.root.name;
        if (this.Hide) {
            PRIRATIX.GameManager.Instance.SetZoomVisible(szzKey, false);
        }
        else {
            PRIRATIX.GameManager.Instance.CloseZoom(szzKey);
        }
        return 0f;
    }

    override public int End(List<AC.Action> actions)
    {
        return -1;
    }

    #if UNITY_EDITOR

    override public void ShowGUI(List<AC.ActionParameter> parameters)
    {
    }
    
    override public string SetLabel ()
    {
        return string.Empty;
    }

    #endif
}
