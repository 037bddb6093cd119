/*
 * Places an object on a cell grid owned by a GridController and keeps it there across drags,
 * clicks and scene reloads. Drag events from a DragableObject drive two modes: sliding along one
 * axis inside the grid, checked cell by cell through the controller, or free dragging that joins a
 * grid, possibly a different one, only on drop. Cell coordinates become local positions through
 * the controller's cell size and the chosen anchor. Grid membership and position are written to
 * the profile after drops and click moves, and are read back in Start before the controller places
 * the item. Moves tween into place and raise the moved events when the tween ends.
 */
using UnityEngine;
using PRIRATIX;
using DG.Tweening;

namespace Minigames
{
    /// <summary>
    /// While bInGrid is true, X and Y are the bottom-left cell of a SizeX by SizeY footprint; off
    /// the grid they hold the local position multiplied by 1000 (see SavePosition).
    /// </summary>
    public class GridItem : MonoBehaviour
    {
        public delegate void ItemMoveHandler(GridItem item);
        /// <summary>
        /// Returning true accepts a drop outside any grid: the item leaves its grid and stays where
        /// it was dropped.
        /// </summary>
        public delegate bool ItemDropHandler(GridItem item, DropZone zone);
        /// <summary>
        /// Called once for each occupied cell that lies inside the grid, with absolute cell
        /// coordinates.
        /// </summary>
        public delegate void CellAction(int x, int y, GridItem item);

        [Tooltip("Контроллер миниигры")]
        public GridController controller;
        [Tooltip("Размер по X в ячейках сетки")]
        public int SizeX = 1;
        [Tooltip("Размер по Y в ячейках сетки")]
        public int SizeY = 1;

        [Tooltip("Если true - объект будет перемещаться внутри сетки. Если False - будет драгаться по обычным правилам и попадать в сетку только при Drop")]
        public bool MoveInGrid = true;
        [Tooltip("Блокировка перемещения по X")]
        public bool LockXMove = false;
        [Tooltip("Блокировка перемещения по Y")]
        public bool LockYMove = false;
        [Tooltip("Требуемая позиция объекта для прохождения игры")]
        public int TargetPositionX = -1;
        [Tooltip("Требуемая позиция объекта для прохождения игры")]
        public int TargetPositionY = -1;
        [Tooltip("Пытаться ли автоматически положить в Grid на старте")]
        public bool AutoPlaceToGrid = true;
        [Tooltip("Anchor")]
        public AnchorType Anchor = AnchorType.BottomLeft;

        [Tooltip("Эффект, который воспроизводится при завершении перемещения итема")]
        public gzEffect MoveEndEffect;

        [Tooltip("Смещать на соседнюю свободную клетку, после клика")]
        public bool MoveOnEmptyByClick = false;

        //Позиция в глобалной сетке
        [HideInInspector]
        public int X = -1;
        [HideInInspector]
        public int Y = -1;
        [HideInInspector]
        public bool bInGrid = false;

        /// <summary>
        /// Cell the current drag last resolved to; a drop that is not a swipe commits it in
        /// FinishMoveInGrid.
        /// </summary>
        private int LastX = 0;
        private int LastY = 0;

        // Позиция последнего сдвига в пределах текущей клетки сетки
        private Vector3 LastMovePos;

        /// <summary>
        /// Axis frozen for the current drag when neither axis is locked: X is frozen when vertical
        /// motion dominates, Y otherwise.
        /// </summary>
        private bool bTempLockX = false;
        private bool bTempLockY = false;
        /// <summary>
        /// Set once the drag moves further than MoveLockTreshold on either axis; the chosen axis
        /// then stays frozen until the next drag start.
        /// </summary>
        private bool bTempLock = false;

        protected Collider2D col;
        protected DragableObject drag;
        protected ClickableObject click;

        string _SceneName;
        protected string SceneName {
            get {
                if (_SceneName == null)
                {
                    _SceneName = SceneManager.GetSceneName(transform);
                }
                return _SceneName;
            }
        }

        bool bMinBoundCalculated = false;
        Vector3 _MinBound;
        /// <summary>
        /// Offset from the pivot to the collider's minimum corner, in the parent's space. It is
        /// measured on first read and cached, so later changes to the collider or scale do not
        /// update it.
        /// </summary>
        protected Vector3 MinBound 
        {
            get
            {
                if (!bMinBoundCalculated)
                {
                    var bounds = col.bounds;
                    _MinBound = transform.parent.InverseTransformPoint(bounds.min) - transform.parent.InverseTransformPoint(transform.position);
                    bMinBoundCalculated = true;
                }
                return _MinBound;
            }
        }

        bool bMaxBoundCalculated = false;
        Vector3 _MaxBound;
        /// <summary>
        /// Same as MinBound for the maximum corner; together they give the collider centre used by
        /// the Custom anchor.
        /// </summary>
        protected Vector3 MaxBound 
        {
            get
            {
                if (!bMaxBoundCalculated)
                {
                    var bounds = col.bounds;
                    _MaxBound = transform.parent.InverseTransformPoint(bounds.max) - transform.parent.InverseTransformPoint(transform.position);
                    bMaxBoundCalculated = true;
                }
                return _MaxBound;
            }
        }


        /// <summary>
        /// Raised, together with the static broadcast, when the move tween finishes.
        /// </summary>
        public event ItemMoveHandler OnItemMoved;

        public static event ItemMoveHandler OnItemMovedBroadcast;

        /// <summary>
        /// Raised after the grid state is updated and the tween has started, not when the tween
        /// completes.
        /// </summary>
        public event ItemMoveHandler OnItemBeforeMove;

        public static event ItemMoveHandler OnItemBeforeMoveBroadcast;

        /// <summary>
        /// Raised when a click finds no free neighbour or a drop is rejected.
        /// </summary>
        public event ItemMoveHandler OnItemWrongMove;

        public event ItemDropHandler OnItemOutsideGrid;

        /// <summary>
        /// World position at drag start (and after Start); the reference for choosing the axis and
        /// the swipe direction.
        /// </summary>
        protected Vector3 old_position;

        /// <summary>
        /// The collider is needed for the bounds used in every grid position calculation. The click
        /// handler is hooked only if MoveOnEmptyByClick is already true at Awake.
        /// </summary>
        protected void Awake()
        {
            col = GetComponent<Collider2D>();
            if (col == null)
            {
                Debug.LogError("GridItem doesn't have Collider2D component", this);
            }
            drag = GetComponent<DragableObject>();

            if (drag != null)
            {
                drag.OnDragMove += drag_OnDragMove;
                drag.OnDrop += drag_OnDrop;
                drag.OnDragStart += drag_OnDragStart;
            }

            if (MoveOnEmptyByClick)
            {
                click = GetComponent<ClickableObject>();
                if (click)
                {
                    click.OnClick += onClick;
                }
            }
        }

        /// <summary>
        /// LoadPosition runs first, so a saved grid, cell or off-grid position overrides the scene
        /// layout before the controller places the item. Items loaded as in grid are placed even
        /// when AutoPlaceToGrid is false.
        /// </summary>
        protected void Start()
        {
            if (controller == null)
            {
                Debug.LogError("GridItem: controller == null", this);
                return;
            }
            LoadPosition();
            old_position = transform.position;
            if (AutoPlaceToGrid || bInGrid)
            {
                controller.PlaceItemToGrid(this, false);
            }
        }

        /// <summary>
        /// Tries to step the item one cell into a free orthogonal neighbour. Diagonals and the
        /// centre are skipped, so the candidates in scan order are below, left, right and above. A
        /// cell qualifies only if the controller allows the move and no item sits there. Click and
        /// drag stay disabled until the tween ends.
        /// </summary>
        bool onClick(ClickableObject item)
        {
            if (!MoveOnEmptyByClick)
            {
                return false;
            }

            int[] newpos = null;

            GridController cntr = null;
            if (cntr == null)
            {
                cntr = controller;
            }

            if (cntr == null)
            {
                return false;
            }

            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    int newx = X + j;
                    int newy = Y + i;

                    if (newx == X && newy == Y)
                        continue;

                    if (j == -1 && i == -1)
                        continue;

                    if (j == 1 && i == 1)
                        continue;

                    if (j == -1 && i == 1)
                        continue;

                    if (j == 1 && i == -1)
                        continue;

                    if (cntr.CanMoveItemTo(this, newx, newy))
                    {
                        var item2 = cntr.GetItemAtGrid(newx, newy);
                        if (item2 == null) {
                            newpos = new int[]{newx, newy};
                        }
                        // Leaves only the current row of the scan; a free cell found in a later
                        // row replaces newpos.
                        break;
                    }
                }
            }

            if (newpos != null)
            {
                if (click != null)
                {
                    click.enabled = false;
                }
                if (drag != null)
                {
                    drag.enabled = false;
                }

                float csx = cntr.CellSizeX;
                float csy = cntr.CellSizeY;
                // Offset in local units: stepping from X=2 to X=3 with CellSizeX 0.5 adds 0.5 to
                // x.
                Vector2 Diff = new Vector2((newpos[0] - X) * csx, (newpos[1] - Y) * csy);
                Vector3 EndLocalPos = new Vector3(transform.localPosition.x + Diff.x, transform.localPosition.y + Diff.y, transform.localPosition.z);
                // Snaps to the current cell so the tween starts from an exact cell position. The
                // grid is told before X and Y change, because MoveItemInGrid takes the old cell.
                SetPositionToGrid(X, Y);
                cntr.MoveItemInGrid(this, X, Y, newpos[0], newpos[1]);
                X = newpos[0];
                Y = newpos[1];
                transform.DOLocalMove(EndLocalPos, cntr.TweakingTime).OnComplete( () => {
                    if (click != null)
                    {
                        click.enabled = true;
                    }
                    if (drag != null)
                    {
                        drag.enabled = true;
                    }
                    OnMoveComplete();
                });

                if (bInGrid)
                {
                    if (OnItemBeforeMove != null)
                    {
                        OnItemBeforeMove(this);
                    }
                    if (OnItemBeforeMoveBroadcast != null)
                    {
                        OnItemBeforeMoveBroadcast(this);
                    }
                }

                SavePosition();

                if (MoveEndEffect != null)
                    gzEffect.InstantiateEffect(MoveEndEffect, transform, true, true);

                return true;
            }

            if (OnItemWrongMove != null)
            {
                OnItemWrongMove(this);
            }

            return false;
        }

        /// <summary>
        /// Clearing bTempLock lets each drag choose its axis again.
        /// </summary>
        protected void drag_OnDragStart(DragableObject obj)
        {
            old_position = transform.position;
            bTempLock = false;
        }

        /// <summary>
        /// While sliding inside the grid, this keeps the item on one axis and moves it only as far
        /// as the controller allows, walking cell by cell from the committed X,Y. The resulting
        /// cell goes to LastX and LastY for the drop.
        /// </summary>
        protected void drag_OnDragMove(DragableObject obj)
        {
            if (!MoveInGrid || !bInGrid)
            {
                return;
            }
            Vector3 NewPos = transform.position;

            float offsetX = 0;
            float offsetY = 0;

            Vector3 offset = NewPos - old_position;
            if ( !LockXMove && !LockYMove && !bTempLock )
            {
                bTempLockX = Mathf.Abs(offset.x) < Mathf.Abs(offset.y);
                bTempLockY = !bTempLockX;
                if ( Mathf.Abs(offset.x) > controller.MoveLockTreshold || Mathf.Abs(offset.y) > controller.MoveLockTreshold )
                {
                    bTempLock = true;
                }
            }

            if (LockXMove || bTempLockX)
            {
                NewPos.x = old_position.x;
                // Biases rounding toward the motion direction: Yf 2.0 moving up gives 2.0+0.5+0.5
                // = 3, so cell 3; moving down gives 2.0+0.5-0.5 = 2, so it stays at 2.
                offsetY = offset.y > 0 ? 0.5f : -0.5f;
            }
            if (LockYMove || bTempLockY)
            {
                NewPos.y = old_position.y;
                offsetX = offset.x > 0 ? 0.5f : -0.5f;
            }

            int NewX, NewY;
            float Xf, Yf;
            GetGridPositionf(out Xf, out Yf, NewPos, controller);
            // The +1000/-1000 shift makes the int cast round down for negatives instead of toward
            // zero. Xf -0.7 gives (int)999.8 - 1000 = -1 rather than 0; this holds for values
            // above -1000.
            NewX = (int)(Xf + 0.5f + offsetX + 1000) - 1000;
            NewY = (int)(Yf + 0.5f + offsetY + 1000) - 1000;

            // TestMove returns false when blocked and leaves NewX/NewY on the last reachable cell,
            // so the item snaps there; when the path is free, the item follows the pointer along
            // the free axis.
            if (!TestMove(X, Y, ref NewX, ref NewY))
            {
                SetPositionToGrid(NewX, NewY);
                LastX = NewX;
                LastY = NewY;
            }
            else
            {
                transform.position = NewPos;
                // No direction bias here, so the cell recorded for the drop is the one nearest the
                // pointer.
                LastX = (int)(Xf + 0.5f);
                LastY = (int)(Yf + 0.5f);
            }

            LastMovePos = transform.position;
        }

        /// <summary>
        /// The target grid is the GridController on the drop zone, if any, otherwise the current
        /// controller. The return value says whether the drop was accepted, and ReturnBackOnce is
        /// cleared only on acceptance.
        /// </summary>
        protected bool drag_OnDrop(DragableObject obj, DropZone zone)
        {
            bool ret = false;

            GridController cntr = null;

            if (zone != null)
            {
                cntr = zone.GetComponent<GridController>();
            }
            if (cntr == null)
            {
                cntr = controller;
            }

            // A slide inside the grid is always accepted; FinishMoveInGrid commits the cell.
            if (MoveInGrid && bInGrid)
            {
                FinishMoveInGrid();
                ret = true;
            }
            else
            {
                int NewX, NewY;
                if (GetGridPosition(out NewX, out NewY, transform.position, cntr))
                {
                    if (cntr.CanMoveItemTo(this, NewX, NewY))
                    {
                        drag.ReturnBackOnce = false;

                        // When changing grids, the item is removed from the old grid before the
                        // new one receives it.
                        if (controller != cntr)
                        {
                            if (bInGrid)
                            {
                                controller.RemoveItemFromGrid(this, true);
                            }
                        }

                        // Same grid gives a move; a first entry or a new grid gives a placement.
                        if (bInGrid && controller == cntr)
                        {
                            if (controller == cntr)
                            {
                                cntr.MoveItemInGrid(this, X, Y, NewX, NewY);
                            }
                        }
                        else
                        {
                            // Set before the grid's move event, whose win check reads bInGrid.
                            bInGrid = true;
                            cntr.PlaceItemToGrid(this, NewX, NewY, true);
                        }

                        bInGrid = true;

                        // Reparents under the new grid so that SetPositionToGrid's local
                        // coordinates are in its space.
                        if (controller != cntr)
                        {
                            controller = cntr;
                            transform.parent = controller.transform;
                        }
                        ret = true;
                    }

                }
                else if (OnItemOutsideGrid != null)
                {
                    // With no handler subscribed, a drop outside the grid is rejected.
                    var r = OnItemOutsideGrid(this, zone);
                    if (r)
                    {
                        bInGrid = false;
                        ret = true;
                        drag.ReturnBackOnce = false;
                        controller.RemoveItemFromGrid(this, true);
                    }
                }
            }

            // Snaps to the cell, then From() animates from the drop position back to it, with
            // OnMoveComplete at the end.
            if (bInGrid)
            {
                Vector3 pos = transform.position;
                SetPositionToGrid(X, Y);

                DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tweener>
                    (DG.Tweening.TweenSettingsExtensions.From<DG.Tweening.Tweener>
                        (ShortcutExtensions.DOMove(transform, pos, controller.TweakingTime, false)), this.OnMoveComplete);

                if (OnItemBeforeMove != null)
                {
                    OnItemBeforeMove(this);
                }
                if (OnItemBeforeMoveBroadcast != null)
                {
                    OnItemBeforeMoveBroadcast(this);
                }
            }

            // Saved even on rejection; for an off-grid item this records its current local
            // position.
            SavePosition();

            if (ret && MoveEndEffect != null)
                gzEffect.InstantiateEffect(MoveEndEffect, transform, true, true);

            if (!ret && OnItemWrongMove != null)
            {
                OnItemWrongMove(this);
            }
                
            return ret;
        }

        internal virtual bool IsSameItem(GridItem gridItem)
        {
            return gridItem == this;
        }

        /// <summary>
        /// Commits a slide. A swipe carries the item to the farthest free cell in the drag
        /// direction; otherwise it takes the cell from the last drag move. The controller is told
        /// first, then the visual is set back to the last drag position and tweened to the snapped
        /// cell.
        /// </summary>
        void FinishMoveInGrid()
        {
            Vector3 NewPos = LastMovePos;
            int OldX = X;
            int OldY = Y;

            if (drag.IsSwipe)
            {
                Vector3 offset = NewPos - old_position;
                int dX = 0;
                int dY = 0;
                // Example: a vertical swipe with offset.y > 0 gives dY = 1 and slides toward row
                // CellCountY - 1.
                if (LockXMove || bTempLockX)
                {
                    dY = offset.y > 0 ? 1 : -1;
                }
                if (LockYMove || bTempLockY)
                {
                    dX = offset.x > 0 ? 1 : -1;
                }
                int X2, Y2;
                TestMoveInDirection(X, Y, dX, dY, out X2, out Y2);
                X = X2;
                Y = Y2;
            }
            else
            {
                X = LastX;
                Y = LastY;
            }

            controller.MoveItemInGrid(this, OldX, OldY, X, Y);

            SetPositionToGrid(X, Y);
            Vector3 LastPos = transform.position;
            transform.position = NewPos;
            transform.DOMove(LastPos, controller.TweakingTime);

            drag.ReturnBackOnce = false;
        }

        void OnMoveComplete()
        {
            if (OnItemMoved != null)
            {
                OnItemMoved(this);
            }
            if (OnItemMovedBroadcast != null)
            {
                OnItemMovedBroadcast(this);
            }
        }

        /// <summary>
        /// Sets the local position under the controller. BottomLeft puts the pivot on the cell
        /// corner. Center puts it on the footprint centre: X=3, SizeX=2, CellSizeX=1 gives x=4.
        /// Custom shifts that centre by the collider's centre offset, so the collider rather than
        /// the pivot is centred.
        /// </summary>
        public virtual void SetPositionToGrid(int X, int Y)
        {
            switch (Anchor)
            {
            case AnchorType.BottomLeft:
                transform.localPosition = new Vector3(X * controller.CellSizeX,
                                                      Y * controller.CellSizeY,
                                                      0);
                break;
            case AnchorType.Center:
                transform.localPosition = new Vector3((X + SizeX / 2.0f) * controller.CellSizeX, 
                                                      (Y + SizeY / 2.0f) * controller.CellSizeY, 
                                                      0);
                break;
            case AnchorType.Custom:
                transform.localPosition = new Vector3((X + SizeX / 2.0f) * controller.CellSizeX, 
                                                      (Y + SizeY / 2.0f) * controller.CellSizeY, 
                                                      0) - 0.5f * (MaxBound + MinBound);
                break;
            }
        }

        /// <summary>
        /// State is stored per scene under keys built from the object name, so two items with the
        /// same name share it. With no saved state, the cell is derived from the scene position and
        /// saved only if the footprint lies fully inside the grid.
        /// </summary>
        internal void LoadPosition()
        {
            if (Profile.IsLocalVarExist(name + "_X", SceneName))
            {
                // position is stored in profile
                X = Profile.LoadLocalVar<int>(name + "_X", SceneName);
                Y = Profile.LoadLocalVar<int>(name + "_Y", SceneName);
                bInGrid = Profile.LoadLocalVar<bool>(name + "_bInGrid", SceneName);
                string gridName = Profile.LoadLocalVar<string>(name + "_GridName", SceneName);
                if (controller.name != gridName)
                {
                    ChangeGrid(gridName);
                }
                if (!bInGrid)
                {
                    // Off-grid X,Y hold local position ×1000, so a saved 1234 restores x = 1.234.
                    transform.localPosition = new Vector3(X / 1000.0f, Y / 1000.0f, 0);
                }
            }
            else
            {
                // position is not stored in profile - define and store
                if (GetGridPosition(out X, out Y, transform.position, controller))
                {
                    // With AutoPlaceToGrid false, bInGrid is saved as false, and SavePosition then
                    // overwrites the derived cell with the ×1000 local position.
                    bInGrid = AutoPlaceToGrid;
                    SavePosition();
                }
            }
            if (bInGrid)
            {
                // Хак для того, чтобы объекты всегда выставлялись в нужное место
                SetPositionToGrid(X, Y);
            }
        }

        /// <summary>
        /// Searches every active GridController by name, and the last match wins. With no match the
        /// controller is unchanged, the item is still reparented to it, and an error is logged.
        /// </summary>
        void ChangeGrid(string gridName)
        {
            var controllers = FindObjectsOfType<GridController>();
            foreach (var cntrl in controllers)
            {
                if (cntrl.name == gridName)
                {
                    controller = cntrl;
                }
            }
            transform.parent = controller.transform;

            if (controller.name != gridName)
            {
                Debug.LogError("Could't find GridController with namr: " + gridName);
            }
        }
        /// <summary>
        /// Off the grid, X and Y are overwritten with local position ×1000, truncated toward zero:
        /// x = 1.2345 stores 1234. controller is dereferenced, so it must be set.
        /// </summary>
        public void SavePosition()
        {
            if (!bInGrid)
            {
                X = (int)(transform.localPosition.x * 1000);
                Y = (int)(transform.localPosition.y * 1000);
            }
            Profile.SaveLocalVar<int>(name + "_X", X, SceneName);
            Profile.SaveLocalVar<int>(name + "_Y", Y, SceneName);
            Profile.SaveLocalVar<bool>(name + "_bInGrid", bInGrid, SceneName);
            Profile.SaveLocalVar<string>(name + "_GridName", controller.name, SceneName);
        }

        /// <summary>
        /// Возвращает true - если получилось определить позицию в гриде и она полностью внутри грида
        /// </summary>
        public virtual bool GetGridPosition(out int x, out int y, Vector3 position, GridController cntr)
        {
            // Rounds to the nearest cell and requires the whole footprint inside: with CellCountX
            // 5 and SizeX 2, x = 4 fails because 4 + 2 > 5.
            float Xf, Yf;
            GetGridPositionf(out Xf, out Yf, position, cntr);

            x = (int)(Xf + 0.5f);
            y = (int)(Yf + 0.5f);
            if (x < 0 || y < 0 || x + SizeX > cntr.CellCountX || y + SizeY > cntr.CellCountY)
            {
                return false;
            }
            return true;
        }

        public virtual void GetGridPositionf(out float x, out float y, Vector3 position, GridController cntr)
        {
            // The result is unrounded and measures the collider's minimum corner, not the pivot,
            // in cell units from the grid origin: a corner at local x 1.5 with CellSizeX 0.5 gives
            // 3.
            x = 0;
            y = 0;
            Vector3 rpos = cntr.transform.InverseTransformPoint(position) + MinBound;
            x = rpos.x / cntr.CellSizeX;
            y = rpos.y / cntr.CellSizeY;
        }

        //Вернет true, если выполнение ведет ко входу в границы игрового поля. 
        public virtual bool DoActionWithItemInGrid(int X0, int Y0, CellAction action)
        {
            // Out-of-range cells are skipped instead of stopping the loop, so the action still
            // runs for every in-range cell, and the result is false if any cell fell outside.
            bool bInBounds = true;
            for (int i = X0; i < X0 + SizeX; i++)
            {
                for (int j = Y0; j < Y0 + SizeY; j++)
                {
                    if (i < 0 || j < 0 || i >= controller.CellCountX || j >= controller.CellCountY)
                    {
                        bInBounds = false;
                    }
                    else
                    {
                        action(i, j, this);
                    }
                }
            }
            return bInBounds;
        }

        /// <summary>
        /// Tries to move item from x0,y0 to x1,y1. Returns true if move succeded
        /// </summary>
        bool TestMove(int x0, int y0, ref int x1, ref int y1)
        {
            // No change of cell counts as success and leaves x1,y1 untouched.
            if (x0 == x1 && y0 == y1)
            {
                return true;
            }
            bool bSucceded = true;
            int dX = -1;
            int dY = -1;
            int TestCount = 0;
            // When both coordinates differ, TestCount stays 0, so no cell is checked and true is
            // returned with x1,y1 reset to x0,y0. Otherwise the walk stops at the first cell the
            // controller refuses, leaving x1,y1 on the last allowed cell.
            if (x0 == x1)
            {
                dX = 0;
                dY = y1 > y0 ? 1 : -1;
                TestCount = Mathf.Abs(y1 - y0);
            }
            if (y0 == y1)
            {
                dY = 0;
                dX = x1 > x0 ? 1 : -1;
                TestCount = Mathf.Abs(x1 - x0);
            }
            x1 = x0;
            y1 = y0;
            for (int i = 0; i < TestCount; i++)
            {
                if (controller.CanMoveItemTo(this, x1 + dX, y1 + dY))
                {
                    x1 = x1 + dX;
                    y1 = y1 + dY;
                }
                else
                {
                    bSucceded = false;
                    break;
                }
            }

            return bSucceded;
        }

        /// <summary>
        /// Chooses which point of the footprint SetPositionToGrid places the transform on.
        /// </summary>
        public enum AnchorType { Center, BottomLeft, Custom }

        /// <summary>
        /// Tries to move item from x0,y0 in direction dx,dy. Returns true if move succeded
        /// </summary>
        public bool TestMoveInDirection(int x0, int y0, int dx, int dy, out int x1, out int y1)
        {
            // The target is the grid edge on the one axis given, and dx takes precedence over dy.
            // Example: x0=1, dx=1, CellCountX=5 aims at 4; if cell 3 is refused, the item stops at
            // 2. Returns true when at least one cell was gained.
            x1 = x0;
            y1 = y0;
            if (dx < 0)
            {
                x1 = 0;
            }
            else if (dx > 0)
            {
                x1 = controller.CellCountX - 1;
            }
            else if (dy < 0)
            {
                y1 = 0;
            }
            else if (dy > 0)
            {
                y1 = controller.CellCountY - 1;
            }
            TestMove(x0, y0, ref x1, ref y1);
            return ! (x0 == x1 && y0 == y1);
        }
    }
}
