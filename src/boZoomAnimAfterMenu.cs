/*
 * Keeps a child object hidden until a scene with the given menu name loads: SetChild deactivates
 * it at once, and the scene-load event reactivates it when the loaded root's name matches. It
 * listens only while enabled.
 */
using PRIRATIX;
using UnityEngine;

public class boZoomAnimAfterMenu : MonoBehaviour {
    GameObject child;
    private string LevelMenu = string.Empty;

    public void SetChild(GameObject _child)
    {
        child = _child;
        child.SetActive(false);
    }

    public void SetMenuName(string menu)
    {
        LevelMenu = menu;
    }

    void OnEnable()
    {
        SceneManager.OnSceneLoad += OnSceneLoad;
    }

    void OnDisable()
    {
        SceneManager.OnSceneLoad -= OnSceneLoad;
    }

    void OnSceneLoad(RootObject root)
    {
        if(root.name == LevelMenu && child != null)
        {
            child.SetActive(true);
        }
    }
}
