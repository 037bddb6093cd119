/*
 * On click, takes the item shown by the CollectionItemPlace on the same object, marks it selected
 * in its collection and opens SceneName; without a place, item or collection nothing happens.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class CollectionItemButton : ButtonBase
	{
		public string SceneName = string.Empty;

		protected override void OnClick()
		{
			CollectionItem item = null;

			CollectionItemPlace placeholder = gameObject.GetComponent<CollectionItemPlace>();
			if (placeholder != null)
			{
				item = placeholder.CurrentCollectionItem;
			}

			if (item && item.Collection)
			{
				Debug.Log("Click on item: " + item.Name);

				item.Collection.SetSelectedItemInCollection(item);

				SceneManager.Instance.LoadPanel(SceneName);
			}
		}
	}
}
