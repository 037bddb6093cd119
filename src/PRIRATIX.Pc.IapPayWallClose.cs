/*
 * Button handler that unloads the scene containing this object, unless that scene's root is
 * already flagged as closing.
 */
using UnityEngine;

public class IapPayWallClose : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
    public void OnClick()
    {
        PRIRATIX.RootObject root = PRIRATIX.SceneManager.GetSceneRoot(transform);

        if (!root.bClosing)
        {
            PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.UnloadScene(PRIRATIX.SceneManager.GetSceneName(transform));
        }
    }
}
