/*
 * Controller for a minigame of freely movable pieces: it subscribes to every listed MovingObject,
 * vetoes drops that overlap active restriction colliders, and keeps dragged pieces inside
 * MoveRect. After each accepted move it brings the piece to the front, saving the new sorting
 * orders. Enabling or disabling the minigame toggles all pieces and then checks the win state.
 */
namespace Minigames
{
    using PRIRATIX;
    using System.Collections.Generic;
    using UnityEngine;

    public class MovingObjectsController : MinigameController
    {
        public List<MovingObject> MovingObjects;

        public BoxCollider2D MoveRect;
        
        public List<Collider2D> MoveRestriction;
        
        protected void Start() {
            base.Start();
            foreach (MovingObject item in MovingObjects) {
                item.OnObjectMoved += obj_OnObjectMoved;
                item.OnObjectMove += obj_OnObjectMove;
                item.OnObjectBeforeMove += obj_OnObjectBeforeMove;
            }
        }
        
        bool obj_OnObjectBeforeMove(MovingObject piece)
        {
            // With no restriction colliders every drop is accepted; a piece without a Collider2D
            // is refused.
            if (MoveRestriction.Count == 0) {
                return true;
            }
            
            Collider2D collider = piece.GetComponent<Collider2D>();
            if (collider == null) {
                Debug.LogError("No Collider2D component", this);
                return false;
            }
            Bounds bounds = collider.bounds;
            
            foreach (Collider2D item_c in MoveRestriction) {
            
                if (!item_c.gameObject.activeInHierarchy) {
                    continue;
                }
                
                // Compares axis-aligned bounding boxes, so two shapes whose boxes overlap are
                // refused even if the shapes themselves do not touch; inactive restrictions are
                // skipped above.
                if (bounds.Intersects(item_c.bounds)) {
                    return false;
                }
            }
            
            return true;
            
        }

        void obj_OnObjectMove(MovingObject piece)
        {
            if (MoveRect == null) {
                return;
            }

            Bounds bounds_main = MoveRect.bounds;
            Collider2D collider = piece.GetComponent<Collider2D>();
            if (collider == null) {
                Debug.LogError("No Collider2D component", this);
                return;
            }
            Bounds bounds_piece = collider.bounds;
            Vector3 posit = piece.transform.position;
            // Each side is pushed back by its overshoot, measured from the bounds before moving.
            // Example: MoveRect x from 0 to 4 and a piece at -1 to 2 moves by +1; a piece at -1 to
            // 5, wider than the rect, gets +1 and -1 and stays put.
            if (bounds_piece.min.x < bounds_main.min.x) {
                posit.x += bounds_main.min.x - bounds_piece.min.x;
            }
            if (bounds_piece.min.y < bounds_main.min.y) {
                posit.y += bounds_main.min.y - bounds_piece.min.y;
            }
            if (bounds_piece.max.x > bounds_main.max.x) {
                posit.x -= bounds_piece.max.x - bounds_main.max.x;
            }
            if (bounds_piece.max.y > bounds_main.max.y) {
                posit.y -= bounds_piece.max.y - bounds_main.max.y;
            }
            piece.transform.position = posit;
        }
        
        /// <summary>
        /// Every piece drawn above obj0 drops by one and obj0 takes the slot just above the highest
        /// of them. Example: obj0 at 1, others at 2 and 3 become 1 and 2 and obj0 becomes 3; with
        /// nothing above, obj0 keeps its order.
        /// </summary>
        public void MoveObjectToFront(MovingObject obj0) {
            int sort0 = obj0.GetComponent<Renderer>().sortingOrder;
            int sort1 = obj0.GetComponent<Renderer>().sortingOrder - 1;
            foreach (MovingObject obj1 in MovingObjects) {
                Renderer rend1 = obj1.GetComponent<Renderer>();
                if (rend1.sortingOrder > sort0) {
                    rend1.sortingOrder--;
                    if (sort1 < rend1.sortingOrder) {
                        sort1 = rend1.sortingOrder;
                    }
                    obj1.SaveSort();
                }
            }
            obj0.GetComponent<Renderer>().sortingOrder = sort1 + 1;
            obj0.SaveSort();
        }

        /// <summary>
        /// Mirror of MoveObjectToFront. Example: obj0 at 3, others at 1 and 2 become 2 and 3 and
        /// obj0 becomes 1. Pieces with the same order as obj0 are left unchanged in both methods.
        /// </summary>
        public void MoveObjectToBack(MovingObject obj0) {
            int sort0 = obj0.GetComponent<Renderer>().sortingOrder;
            int sort1 = obj0.GetComponent<Renderer>().sortingOrder + 1;
            foreach (MovingObject obj1 in MovingObjects) {
                Renderer rend1 = obj1.GetComponent<Renderer>();
                if (rend1.sortingOrder < sort0) {
                    rend1.sortingOrder++;
                    if (sort1 > rend1.sortingOrder) {
                        sort1 = rend1.sortingOrder;
                    }
                    obj1.SaveSort();
                }
            }
            obj0.GetComponent<Renderer>().sortingOrder = sort1 - 1;
            obj0.SaveSort();
        }

        void obj_OnObjectMoved(MovingObject obj)
        {
           OnObjectMoved(obj);
        }

        /// <summary>
        /// Subclasses may override to react differently to an accepted move.
        /// </summary>
        protected virtual void OnObjectMoved(MovingObject obj) {
            MoveObjectToFront(obj);
        }

        protected  virtual  void SetMinigameEnable(bool p)
        {
            foreach (MovingObject obj in MovingObjects) {
                obj.SetActive(p);
            }
        }

        public override void SetMinigameActive(bool bActive)
        {
            SetMinigameEnable(bActive);
            CheckWinState();
        }
    }//class
}//namespace
