/*
 * When the named cheat is on and a collection is assigned, marks every item of the collection as
 * collected at Awake, including each member of group items, then clears the collection's new-item
 * marker with null.
 */
using PRIRATIX;
using UnityEngine;

namespace ZENNOTO
{
    public class boCheatChecker : MonoBehaviour
    {
        public Collection collection;
        public string CheatName = string.Empty;
        void Awake()
        {
            if (SingletonMB<CheatsManager>.Instance.GetCheatOn(CheatName) && collection)
            {
                // The loop runs over an array copy of the items, not over the collection itself.
                CollectionItem[] items = collection.GetAllItems().ToArray();
                foreach (CollectionItem item in items)
                {
                    collection.SetItemCollected(item, true);
                    if (item.IsGroup)
                        foreach (CollectionItem i in item.ItemsInGroup)
                            collection.SetItemCollected(i, true);
                }
                collection.SetNewItemInCollection(null);
            }
        }
    }
}
