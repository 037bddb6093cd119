/*
 * Message panel for purchase notices: on Start it unloads the first loaded scene named "PayWall",
 * and IapManager fills its label through SetText when the panel's scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class IapNotification : MonoBehaviour
{
    public UILabel mLabel;

	// Use this for initialization
	void Start ()
    {
        List<PRIRATIX.RootObject> l = PRIRATIX.SceneManager.GetLoadedScenes();

        foreach (PRIRATIX.RootObject r in l)
        {
            if(r.name == "PayWall")
            {
                PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.UnloadScene(r);
                break;
            }
        }
    }

    public void SetText(string str)
    {
        if (mLabel)
        {
            mLabel.text = str;
        }
    }
}
