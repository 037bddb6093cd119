// The asset that References.actionsManager points to; the game reads nothing from it.
using UnityEngine;

namespace AC
{
    [System.Serializable]
    public class ActionsManager : ScriptableObject
    {
    }
}
