using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using System.Collections.Generic;
using System;

[System.Serializable]
public class advActionCollectItem : AC.Action
{
    [SerializeField]
    public PRIRATIX.Collection collection;

    [SerializeField]
    public PRIRATIX.CollectionItem item;

    [SerializeField]
    public bool IsCollected = true;

    public advActionCollectItem()
    {
        this.isDisplayed = true;
        title = "Adv: Collect item";
        numSockets = 0;
    }

    override public float Run(ActionParams param)
    {
        if (collection != null && item != null) {
            collection.SetItemCollected(item, IsCollected, false);
        }
        return 0f;
    }

#if UNITY_EDITOR
    override public void ShowGUI(List<AC.ActionParameter> parameters)
    {
        GUILayout.Label(collection.name, "BoldLabel", new GUILayoutOption[]
			{
				GUILayout.MaxWidth(350f),
                GUILayout.MinWidth(100f)
			});
        GUILayout.Label(item.name, "BoldLabel", new GUILayoutOption[]
			{
				GUILayout.MaxWidth(350f),
                GUILayout.MinWidth(100f)
			});
    }
    
    override public string SetLabel ()
    {
        return string.Empty;
    }
#endif
}
