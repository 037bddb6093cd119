/*
 * Keeps a two-dimensional table of which GridItem occupies each cell and updates it as items are
 * placed, removed or moved. Each change can raise OnItemMoved, and the controller listens to its
 * own event to re-run CheckWinState. When ReachPositionWin is set, the game is won once every item
 * that has a target cell sits in the grid at that cell. CanMoveItemTo lets callers test a position
 * before moving an item there.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;
using Minigames;

public class GridController : MinigameController
{
    public delegate void ItemMoveHandler(GridItem item);
    /// <summary>
    /// Raised after a place, remove or move unless the caller passes bFireEvent false, and raised
    /// once per MoveItemInGrid call.
    /// </summary>
    public event ItemMoveHandler OnItemMoved;

    [Tooltip("Количество клеток по X")]
    public int CellCountX;

    [Tooltip("Количество клеток Y")]
    public int CellCountY;

    [Tooltip("Размер ячейки по X")]
    public float CellSizeX;

    [Tooltip("Размер ячейки по Y")]
    public float CellSizeY;

    [Tooltip("Список игровых объектов")]
    public List<GridItem> Items;


    [Tooltip("Расстояние, которое должна преодолеть мышка, чтобы можно было определить, идет ли сдвиг по горизонтали или вертикали")]
    public float MoveLockTreshold = 15f; // расстояние, которое должна преодолеть мышка, чтобы можно было определить, идет ли сдвиг по горизонтали или вертикали

    [Tooltip("Время, за которое объект доедет до конечной точки после отпускания мышки")]
    public float TweakingTime = 0.2f;           // время, за которое объект доедет до конечной точки после отпускания мышки

    [Tooltip("Время, за которое объект доедет до конечной точки после отпускания мышки")]
    public bool ReachPositionWin = false;

    /// <summary>
    /// Allocated in Awake from CellCountX by CellCountY, so later edits to those counts do not
    /// resize it; a null cell is empty.
    /// </summary>
    protected GridItem[,] Grid;

    /// <summary>
    /// Получить слайдер из таблицы по координатам
    /// </summary>
    public GridItem GetItemAtGrid(int x, int y)
    {
        // Indices run from 0 to CellCount minus one, so x equal to CellCountX is already outside
        // the table.
        if (x < 0 || y < 0 || x >= CellCountX || y >= CellCountY)
        {
            Debug.LogError("GridController.GetItemAtGrid - coordinates exceeds bounds");
            return null;
        }

        return Grid[x,y];
    }

    protected void Awake()
    {
        Grid = new GridItem[CellCountX, CellCountY];

        // Every OnItemMoved notification, including ones from callers outside this class,
        // re-checks the win condition.
        OnItemMoved += GridController_OnItemMoved;

        base.Awake();
    }


    void GridController_OnItemMoved(GridItem item)
    {
        CheckWinState();
    }


    protected override void CheckWinState()
    {
		if (!IsActive ()) {			
			return;
		}
        // flag
        bool bWin = true;               // если один зазор свободен - то игра не выиграна

        // выигрывает игрок, если все предметы расставлены
        if (ReachPositionWin)
        {
            // Stops at the first item that fails, since one misplaced item is enough to lose.
            foreach (GridItem ItemToPlace in Items)
            {
                if (!ItemToPlace)
                    continue;               // oh, not an item

                // A negative target coordinate excludes the item from the check.
                if (ItemToPlace.TargetPositionX < 0 || ItemToPlace.TargetPositionY < 0)
                    continue;               // manual placement

                if (!ItemToPlace.bInGrid)
                {
                    bWin = false;           // не выигрывает, если кого-либо из предметов нету на сетке
                    break;
                }
                else
                {
                    if (ItemToPlace.X != ItemToPlace.TargetPositionX || ItemToPlace.Y != ItemToPlace.TargetPositionY)
                    {
                        bWin = false;       // не выигрывает, если кого-либо из предметов не в заданном эталоне
                        break;
                    }
                }
            }
        }


        // With ReachPositionWin off, bWin is never cleared, so every check while active reports a
        // win.
        SetWinState(bWin);
    }



    public void PlaceItemToGrid(GridItem item, bool bFireEvent = true)
    {
        PlaceItemToGrid(item, item.X, item.Y, bFireEvent);
    }

	public void PlaceItemToGrid(GridItem item, int X, int Y, bool bFireEvent = true) {
		item.DoActionWithItemInGrid(X, Y, (x, y, itm) =>
		    {
                // Writes a cell only when it is empty or already holds this item; any other
                // occupant is left in place and both names are logged.
                if (Grid[x, y] == null || Grid[x, y] == item)
			        Grid[x, y] = itm;
                else
                {
                    Debug.LogError("Items are ovelapping. Item1: " + itm.name, itm);
                    Debug.LogError("Item2: " + Grid[x, y].name, Grid[x, y]);
                }
		    });

        // The item's stored coordinates are updated after the cells are written, so listeners of
        // OnItemMoved see the new position.
        item.X = X;
        item.Y = Y;

        if(bFireEvent && OnItemMoved != null)
            OnItemMoved(item);
	}

    public void RemoveItemFromGrid(GridItem item, bool bFireEvent = true)
    {
        RemoveItemFromGrid(item, item.X, item.Y, bFireEvent);
    }

	public void RemoveItemFromGrid(GridItem item, int X, int Y, bool bFireEvent = true) {
        item.DoActionWithItemInGrid(X, Y, (x, y, itm) =>
            {
                Grid[x, y] = null;
            });

        if (bFireEvent && OnItemMoved != null)
            OnItemMoved(item);
	}


	public void MoveItemInGrid(GridItem item, int X1, int Y1, int X2, int Y2) {
        if(X1 == X2 && Y1 == Y2)
            return;

        // Events are suppressed for both halves so listeners get one notification for the whole
        // move instead of two.
        RemoveItemFromGrid(item, X1, Y1, false);
        PlaceItemToGrid(item, X2, Y2, false);

        if(OnItemMoved != null)
            OnItemMoved(item);
	}


    

	public bool CanMoveItemTo(GridItem item, int X0, int Y0)
    {
        // The item must fit inside the grid: with CellCountX 5 and SizeX 2, X0 3 passes (3 + 2 =
        // 5) but X0 4 fails (4 + 2 = 6).
        if (X0 < 0 || Y0 < 0 || X0 + item.SizeX > CellCountX || Y0 + item.SizeY > CellCountY)
            return false;                           // предмет выходит за пределы сетки

        bool bCanMove = true;

        bool result = item.DoActionWithItemInGrid(X0, Y0, (int x, int y, GridItem itm) =>
            {
                if(Grid[x, y] != null)
                {
                    // An occupied cell blocks the move only when its occupant is not the same item
                    // by IsSameItem, so an item can be tested against its own current cells.
                    if (!itm.IsSameItem(Grid[x, y]))
                        bCanMove = false;
                }
            });

        // Both the bool returned by DoActionWithItemInGrid and the absence of blocking cells are
        // required.
        return result && bCanMove;
    }
}
