using UnityEngine;

/// <summary>
/// Turns this object on or off once, at Start, according to the flag.
/// </summary>
public class MobileObject : MonoBehaviour
{
    public bool isMobileObject = true;

    //обьект находится только в мобильной версии игры
    public MobileObject()
    { }

    // Use this for initialization
    void Start()
    {
        SetState();
    }

    void SetState()
    {
        // Changes the active state only when it differs from the flag.
        if (isMobileObject)
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
        }
        else
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
    }
}
