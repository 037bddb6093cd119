/*
 * Shows ShowObject and raises OnItemFree whenever the GridItem on the same object could occupy its
 * recorded start cell, i.e. no other item blocks it. The cell is read once in Start, after a
 * one-frame wait, and is rechecked one frame after each GridItem move broadcast.
 */
using UnityEngine;
using System.Collections;
using Minigames;

public class GridFreeItem : MonoBehaviour
{
    public delegate void OnItemFreeHandler(GridFreeItem item);
    public event OnItemFreeHandler OnItemFree;

    /// <summary>
    /// X and Y hold the cell found in Start and are not updated when the item later moves.
    /// </summary>
    GridItem Item;

    int X, Y;

    bool bVisible;

    public GameObject ShowObject;

	IEnumerator Start ()
	{
        // item component
        Item = GetComponent<GridItem>();
        if (!Item)
            Debug.LogError("GridGravity: GridItem component are requaired");

        // move event
        GridItem.OnItemMovedBroadcast += GridItem_OnItemMovedBroadcast;

        // wait for load
        yield return null;

        // update position
        Item.GetGridPosition(out X, out Y, transform.position, Item.controller);

        // update visibility
        StartCoroutine(CheckItemVisibility());
	}


    IEnumerator CheckItemVisibility()
    {
        // Waiting a frame lets the grid finish updating after the broadcast before it is queried.
        yield return null;

        bVisible = Item.controller.CanMoveItemTo(Item, X, Y);

        if(bVisible && OnItemFree != null)
        {
            // Fires on every check that finds the item free, not only on the first one.
            OnItemFree(this);
        }

        if (ShowObject)
            ShowObject.SetActive(bVisible);
    }


    void GridItem_OnItemMovedBroadcast(GridItem item)
    {
        StartCoroutine(CheckItemVisibility());
    }

    void OnDestroy()
    {
        GridItem.OnItemMovedBroadcast -= GridItem_OnItemMovedBroadcast;
    }
    
}
