using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using AC;

namespace AC
{
    public class ActionListAssetMenu
    {

    }

}
