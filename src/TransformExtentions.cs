/*
 * Looks up a Transform by exact name, either under one hierarchy or among all loaded Transforms.
 */
using System;
using UnityEngine;

public static class TransformExtentions
{
    public static Transform FindRecursively(this Transform tr, string name)
    {
        // Includes tr itself and inactive children, and returns the first match in
        // GetComponentsInChildren order. If two share a name, only the first is found.
        Component[] trs = tr.GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform t in trs)
        {
            if (t.name == name)
            {
                return t;
            }
        }
        return null;
    }

    public static Transform FindGlobal(string name)
    {
        // FindObjectsOfType skips inactive objects. When names repeat, whichever match comes first
        // in the returned array wins.
        UnityEngine.Object[] objs = GameObject.FindObjectsOfType(typeof(Transform));
        foreach (UnityEngine.Object obj in objs)
        {
            if (obj.name == name)
            {
                return obj as Transform;
            }
        }

        return null;
    }
}
