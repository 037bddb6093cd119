using UnityEngine;

public class InventoryEffect : MonoBehaviour
{
    /// <summary>
    /// Static, so a value set while no instance exists is applied by the next instance's Start.
    /// </summary>
    public static bool disableEffect;
    public GameObject objToDisable;

    public static InventoryEffect _class = null;

    public static void SetEffectActive(bool b)
    {
        disableEffect = !b;
        if (_class != null && _class.objToDisable != null)
        {
            // objToDisable shows with the effect, as Start leaves it hidden while the effect is off.
            _class.objToDisable.SetActive(b);
        }
    }

    void Start()
    {
        // Only the last started instance is reached by SetEffectActive.
        _class = this;
        if (disableEffect && objToDisable != null)
        {
            objToDisable.SetActive(false);
        }
    }

    void OnDestroy()
    {
        _class = null;
    }
}
