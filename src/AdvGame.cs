/*
 * Static helpers: a References asset loaded lazily from Resources, a shared list of copied
 * Actions, and a trimmer for resource paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvGame : ScriptableObject
{
	/*\brief stores actions to be used by all "copy" functions in action lists. */
	public static List<AC.Action> copiedActions = new List<AC.Action>();

    /// <summary>
    /// Cached after the first load; if the load returns null, it stays null and the next call tries
    /// again.
    /// </summary>
    private static AC.References references = null;

    #region "Retrieval Functions"
	public static AC.References GetReferences() {
        if (references == null)
            references = (AC.References)Resources.Load(Resource.references);
        
        return references;
    }

	/// <summary>
	/// Replaces the copied list with new instantiated clones of each Action, each with its node
	/// rect reset to 300 by 60 at the origin.
	/// </summary>
	public static void DuplicateActionsBuffer() {
        List<AC.Action> newCopy = new List<AC.Action>();
        foreach (AC.Action a in copiedActions)
        {
            AC.Action newAction = GameObject.Instantiate(a) as AC.Action;
            newAction.nodeRect = new Rect(0f, 0f, 300f, 60f);
            newCopy.Add(newAction);
        }

        copiedActions.Clear();
        copiedActions = newCopy;
    }
    
    public static string GetName(string resourceName) {
        int pos = resourceName.IndexOf("/");
        string name;
        // Cuts through the first slash only when it is past index 0: "Managers/Foo" gives "Foo",
        // "a/b/c" gives "b/c", and "/Foo" is unchanged.
        name = (pos > 0) ? resourceName.Remove(0, pos + 1) : resourceName;
        return name;
    }

    #endregion
    
}
