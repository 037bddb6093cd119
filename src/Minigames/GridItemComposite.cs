/*
 * Builds one grid piece from several GridItem parts: a root holding a list of child parts, each
 * occupying its own footprint at a cell offset from the root. Only the root runs the load and
 * placement of Start; children take their offsets from their scene positions and contribute their
 * cells when the root's footprint is walked. Identity checks treat every part of one group as the
 * same item.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minigames
{
    public class GridItemComposite : GridItem {

        public GridItem Parent;
        public List<GridItemComposite> Childs = new List<GridItemComposite>();

        /// <summary>
        /// When neither is set in the inspector, the nearest composite among the ancestors becomes
        /// Parent, and every composite below, not only direct children, fills Childs. The object
        /// itself is removed because GetComponentsInChildren includes it.
        /// </summary>
        void Awake()
        {
            if (Parent == null && Childs.Count == 0)
            {
                Parent = transform.parent ? transform.parent.GetComponentInParent<GridItemComposite>() : null;
                this.GetComponentsInChildren<GridItemComposite>(Childs);
                Childs.Remove(this);
            }
            if (Parent != null && Childs.Count != 0)
            {
                Debug.LogError(name + "GridItemComposite - Либо Parent должен быть null либо Childs.count == 0");
            }
            base.Awake();
        }

        protected new void Start()
        {
            if (controller == null)
            {
                Debug.LogError("GridItem: controller == null", this);
                return;
            }

            // Children skip base.Start, so they never load a saved position or place themselves.
            // Each child's offset is its rounded cell minus the root's, and its local position is
            // then set from that offset.
            if (Parent == null)
            {
                foreach(var childItem in Childs)
                {
                    int PosX, PosY;
                    GetGridPosition(out PosX, out PosY, transform.position, controller);
                    childItem.SetChildPosition(PosX, PosY);
                    childItem.SetPositionToGrid(childItem.X, childItem.Y);
                }
                base.Start();
            }
        }

        void SetChildPosition(int ParentPosX, int ParentPosY)
        {
            int GPosX, GPosY;
            GetGridPosition(out GPosX, out GPosY, transform.position, controller);
            // Example: root at cell (2,1) and child at (4,1) give offset X=2, Y=0.
            X = GPosX - ParentPosX;
            Y = GPosY - ParentPosY;
        }

        /// <summary>
        /// For the root, X0,Y0 is the root cell and each child's cells are visited at X0+child.X,
        /// Y0+child.Y; the root's own SizeX by SizeY footprint is not visited. Because of
        /// &amp;&amp;, children after the first out-of-bounds one are not visited.
        /// </summary>
        public override bool DoActionWithItemInGrid(int X0, int Y0, CellAction action)
        {
            bool bInBounds = true;
            if (Parent != null)
            {
                // A child reports each of its own cells to the action.
                bInBounds = bInBounds && base.DoActionWithItemInGrid(X0, Y0, (x, y, item) => {
                    action(x, y, item);
                });
            }
            else
            {
                foreach (var child in Childs)
                {
                    bInBounds = bInBounds && child.DoActionWithItemInGrid(X0 + child.X, Y0 + child.Y, action);
                }
            }
            return bInBounds;
        }

        /// <summary>
        /// Two composites match when they share a root (their Parent, or the item itself when it
        /// has none); a plain GridItem never matches.
        /// </summary>
        internal override bool IsSameItem(GridItem gridItem)
        {
            var giComposite = gridItem as GridItemComposite;
            if (giComposite)
            {
                var parent0 = giComposite.Parent ? giComposite.Parent : giComposite;
                var parent1 = Parent ? Parent : this;
                return parent0 == parent1;
            }
            else
            {
                return false;
            }
        }

        public override void SetPositionToGrid(int X, int Y)
        {
            Vector3 correction = new Vector3();
            // Child offsets are measured from the root's cell corner, so under a centre-anchored
            // root they shift back by half its size: root SizeX 3, child X=1, BottomLeft and
            // CellSizeX 1 give local x -0.5. Only BottomLeft and Center set a position here.
            if (Parent != null && Parent.Anchor == AnchorType.Center)
            {
                correction.Set(-Parent.SizeX/2.0f, -Parent.SizeY/2.0f, 0);
            }
            
            switch (Anchor)
            {
                case AnchorType.BottomLeft:
                    transform.localPosition = new Vector3((X + correction.x) * controller.CellSizeX,
                                                          (Y + correction.y) * controller.CellSizeY,
                                                          0);
                    break;
                case AnchorType.Center:
                    transform.localPosition = new Vector3(((X + correction.x) + SizeX / 2.0f) * controller.CellSizeX, 
                                                          ((Y + correction.y) + SizeY / 2.0f) * controller.CellSizeY, 
                                                          0);
                    break;
            }
        }
    }
}
