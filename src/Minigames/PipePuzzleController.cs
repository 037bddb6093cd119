/*
 * Decides the pipe puzzle's win state by checking whether a chain of facing pipe openings links
 * StartPoint to EndPoint on the grid. Moving an item rereads every cell into PlacedItems and then
 * recomputes the path. A finished rotation only recomputes the path, since cell contents are
 * unchanged. UpdatePath clears every Connected flag, floods outward from the start cell, marks
 * each reached pipe Connected and records whether the end pipe was reached for CheckWinState.
 */
using DG.Tweening;
using PRIRATIX;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Minigames
{
    public class PipePuzzleController : MinigameController
    {
        public GridController Grid;
        
		public Vector2 StartPoint;
		public Vector2 EndPoint;
        private PipePuzzleItem[,] PlacedItems;
        private int[,] Map;
		private bool IsEndConnected;

        protected void OnEnable()
        {
            base.OnEnable();
            Grid.OnItemMoved += Grid_OnItemMoved;
            // OnRotateEnd is a static event, so this controller hears rotations from every
            // PipePuzzleItem, not only those on its own grid.
            PipePuzzleItem.OnRotateEnd += OnItemRotateEnd;
        }

        protected void OnDisable()
        {
            base.OnDisable();
            Grid.OnItemMoved -= Grid_OnItemMoved;
            PipePuzzleItem.OnRotateEnd -= OnItemRotateEnd;
        }

        void Awake()
        {
            // Both arrays are sized once from the grid's cell counts. StartPoint and EndPoint are
            // truncated to ints to index them, so they must lie inside these bounds.
            PlacedItems = new PipePuzzleItem[Grid.CellCountX, Grid.CellCountY];
			Map = new int[Grid.CellCountX, Grid.CellCountY];
            base.Awake();
        }

        IEnumerator Start()
        {
            // Waits one frame before the first scan, then reads the grid, computes the path and
            // evaluates the win state before the base Start runs.
            yield return null;
            UpdateItems();
            UpdatePath(StartPoint, EndPoint);
            CheckWinState();
            base.Start();
        }


        private void Grid_OnItemMoved(GridItem item)
        {
            UpdateItems();
            UpdatePath(StartPoint, EndPoint);
            CheckWinState();
        }

        private void OnItemRotateEnd(PipePuzzleItem item)
        {
            UpdatePath(StartPoint, EndPoint);
            CheckWinState();
        }

        private void UpdateItems()
        {
            for (int x = 0; x < Grid.CellCountX; x++)
            {
                for (int y = 0; y < Grid.CellCountY; y++)
                {
                    var item = Grid.GetItemAtGrid(x, y);
                    if (item == null)
                    {
                        PlacedItems[x, y] = null;
                        continue;
                    }
                    // A grid item without a PipePuzzleItem stores a null-equivalent here, and
                    // UpdatePath's implicit bool checks treat that cell as empty.
                    var pipe = item.GetComponent<PipePuzzleItem>();
                    PlacedItems[x, y] = pipe;

                }
            }
        }

        private void UpdatePath(Vector2 start, Vector2 end)
        {
            UnconnectAllItems();
            IsEndConnected = false;
            int x, y;
            //Init map
            for (x = 0; x < Grid.CellCountX; x++)
            {
                for (y = 0; y < Grid.CellCountY; y++)
                {
                    // 300 marks a cell not yet reached. The start gets wave 0 and the end gets
                    // 253, a value no pass reaches, so the end cell can be marked Connected but is
                    // never renumbered or expanded from.
                    Map[x, y] = 300;
                }
            }
            Map[(int)start.x, (int)start.y] = 0;
            Map[(int)end.x, (int)end.y] = 253;
            if (PlacedItems[(int)start.x, (int)start.y])
            {
                PlacedItems[(int)start.x, (int)start.y].Connected = true;
            }
            //Main cycle
            for (int s = 0; s < 100; s++)
            {
                for (x = 0; x < Grid.CellCountX; x++)
                {
                    for (y = 0; y < Grid.CellCountY; y++)
                    {
                        if (Map[x, y] == s)
                        {
                            if (x > 0 && (PlacedItems[x, y] && PlacedItems[x - 1, y] && PlacedItems[x, y].CanConnectLeft() && PlacedItems[x - 1, y].CanConnectRight()))
                            {
                                // Connected is set even when the neighbour already has a number;
                                // only unvisited cells receive a wave number.
                                PlacedItems[x - 1, y].Connected = true;
                                if (Map[x - 1, y] == 300)
                                {
                                    Map[x - 1, y] = s + 1;
                                }
                            }
                            if (x < Grid.CellCountX - 1 && (PlacedItems[x, y] && PlacedItems[x + 1, y] && PlacedItems[x, y].CanConnectRight() && PlacedItems[x + 1, y].CanConnectLeft()))
                            {
                                PlacedItems[x + 1, y].Connected = true;
                                if (Map[x + 1, y] == 300)
                                {
                                    Map[x + 1, y] = s + 1;
                                }
                            }
                            if (y > 0 && (PlacedItems[x, y] && PlacedItems[x, y - 1] && PlacedItems[x, y].CanConnectBottom() && PlacedItems[x, y - 1].CanConnectTop()))
                            {
                                PlacedItems[x, y - 1].Connected = true;
                                if (Map[x, y - 1] == 300)
                                {
                                    Map[x, y - 1] = s + 1;
                                }
                            }
                            if (y < Grid.CellCountY - 1 && (PlacedItems[x, y] && PlacedItems[x, y + 1] && PlacedItems[x, y].CanConnectTop() && PlacedItems[x, y + 1].CanConnectBottom()))
                            {
                                PlacedItems[x, y + 1].Connected = true;
                                if (Map[x, y + 1] == 300)
                                {
                                    Map[x, y + 1] = s + 1;
                                }
                            }
                        }
                    }
                }
            }
            // IsEndConnected stays false when no pipe sits on the end cell.
            if (PlacedItems[(int)EndPoint.x, (int)EndPoint.y])
            {
                IsEndConnected = PlacedItems[(int)EndPoint.x, (int)EndPoint.y].Connected;
            }
        }

        private void UnconnectAllItems()
        {
            if (PlacedItems != null)
            {
                foreach (var item in PlacedItems)
                {
                    if (item != null)
                    {
                        item.Connected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Проверить, подключена ли конечная точка к начальной.
        /// </summary>
        protected override void CheckWinState()
        {
            // While inactive, the win state is left alone, but the path and Connected effects have
            // still been updated.
            if (!IsActive()){
                return;
            }
            SetWinState(IsEndConnected);
        }
    }
}
