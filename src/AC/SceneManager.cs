/*
 * Declares an empty serializable ScriptableObject asset type in the AC namespace.
 */
using UnityEngine;
 
namespace AC
{
    [System.Serializable]
    public class SceneManager : ScriptableObject {

    }
}
