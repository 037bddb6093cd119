/*
 * Draggable minigame piece that persists its local position and sorting order in the profile,
 * keyed by object name within its scene. It hooks its DragableObject's drop and drag-move events.
 * Drag moves are relayed as OnObjectMove. A drop is first offered to OnObjectBeforeMove, then
 * accepted or sent back, and only accepted drops save the position. The renderer's sorting order
 * is mirrored into the input priority of the clickable, dragable and drop-zone components.
 */
namespace Minigames
{
    using UnityEngine;
    using PRIRATIX;
    
    public class MovingObject : MonoBehaviour {
        
        public delegate bool ObjectBeforeMovedHandler(MovingObject piece);
        public event ObjectBeforeMovedHandler OnObjectBeforeMove;
        
        public delegate void ObjectMovedHandler(MovingObject piece);
        public event ObjectMovedHandler OnObjectMoved;
        
        public delegate void ObjectMoveHandler(MovingObject piece);
        public event ObjectMoveHandler OnObjectMove;
        
        /// <summary>
        /// Looked up once on first use and cached.
        /// </summary>
        string _SceneName;
        protected string SceneName {
            get {
                if (_SceneName == null)
                    _SceneName = SceneManager.GetSceneName(transform);
                return _SceneName;
            }
        }
        
        protected Renderer rend;
        
        private ClickableObject click_obj;
        
        private DragableObject drag_obj;
        
        private DropZone drop_zone;
        
        public gzEffect ObjectMovedEffect;
        
        protected void Awake() {
            rend = GetComponent<Renderer>();
            rend = GetComponent<Renderer>();
            click_obj = GetComponent<ClickableObject>();
            drag_obj = GetComponent<DragableObject>();
            drop_zone = GetComponent<DropZone>();
        }

        protected void Start() {
            // Saved coordinates are whole numbers and z is reset to 0; objects sharing a name in
            // one scene share these keys.
            if (Profile.IsLocalVarExist(name + "_X", SceneName)) {
                int x = Profile.LoadLocalVar<int>(name + "_X", SceneName);
                int y = Profile.LoadLocalVar<int>(name + "_Y", SceneName);
                transform.localPosition = new Vector3(x, y, 0.0f);
                
            }
            if (rend) {
                ChangeClickPriority(rend.sortingOrder);
            }
            LoadSort();
            // Start requires a DragableObject on the same object.
            DragableObject obj = GetComponent<DragableObject>();
            obj.OnDrop += DragDrop;
            obj.OnDragMove += drag_OnDragMove;
        }
        
        private void drag_OnDragMove(DragableObject obj) {
            if (OnObjectMove != null) {
                OnObjectMove(this);
            }
        }

        private bool DragDrop(DragableObject obj, DropZone zone) {
            bool b = OnDragDrop(obj, zone);
            if (b) {
                // The cast truncates, so a local x of 12.7 is saved as 12 and restored there.
                Profile.SaveLocalVar(name + "_X", (int)transform.localPosition.x, SceneName);
                Profile.SaveLocalVar(name + "_Y", (int)transform.localPosition.y, SceneName);
            }
            return b;
        }
        
        /// <summary>
        /// A refusal from OnObjectBeforeMove sends the piece back, as ReturnBackOnce does.
        /// </summary>
        protected virtual bool OnDragDrop(DragableObject obj, DropZone zone) {
            // Only the last subscriber's answer counts when several handlers are attached.
            if (OnObjectBeforeMove != null && !OnObjectBeforeMove(this)) {
                obj.ReturnBackOnce = true;
            }
            // ReturnBackOnce may already be set before this call; either way the drop is rejected
            // and no effect or event follows.
            if (obj.ReturnBackOnce) {
                return false;
            }
            
            if (ObjectMovedEffect != null) {
                gzEffect.InstantiateEffect(ObjectMovedEffect, transform, true, true);
            }
            if (OnObjectMoved != null) {
                OnObjectMoved(this);
            }
            
            return true;
        }

        /// <summary>
        /// Also toggles the DragableObject, which must be present.
        /// </summary>
        public virtual void SetActive(bool p) {
            enabled = p;
            DragableObject dragableObj = GetComponent<DragableObject>();
            dragableObj.enabled = p;
        }
        
        /// <summary>
        /// Keeps input priority equal to the sorting order; components that are absent are skipped.
        /// </summary>
        protected void ChangeClickPriority(int priority) {
            if (click_obj) {
                click_obj.Priority = priority;
            }
            if (drag_obj) {
                drag_obj.Priority = priority;
            }
            if (drop_zone) {
                drop_zone.Priority = priority;
            }
        }
        
        /// <summary>
        /// Called after the controller reorders pieces, so the new order survives reloads and input
        /// priority follows it.
        /// </summary>
        public void SaveSort() {
            if (rend) {
                Profile.SaveLocalVar(name + "_sort", rend.sortingOrder, SceneName);
                ChangeClickPriority(rend.sortingOrder);
            }
        }

        public void LoadSort() {
            if ((Profile.IsLocalVarExist(name + "_sort", SceneName)) && (rend)) {
                rend.sortingOrder = Profile.LoadLocalVar<int>(name + "_sort", SceneName);
                ChangeClickPriority(rend.sortingOrder);
            }
        }
        
    }
}
