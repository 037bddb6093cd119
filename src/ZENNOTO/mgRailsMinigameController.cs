/*
 * Moves rails that are not in the grid into a pile marked by a RailGroup, whose label shows how
 * many rails it holds. A Rail is sent to its group when its grid item leaves the grid or makes a
 * wrong move, when its StateAction is executed, and when it is off the grid one frame after Start.
 * Each move is either instant or a short tween, and the rail joins the group only on arrival.
 * Picking a rail up removes it from its group.
 */
using UnityEngine;
using System.Collections.Generic;
using Minigames;
using Adv;
using PRIRATIX;
using DG.Tweening;

namespace ZENNOTO
{
    [RequireComponent(typeof(GridItemComposite))]
    [RequireComponent(typeof(DragableObject))]
    public class Rail : MonoBehaviour
    {
        [Tooltip("Экшен, определяющий стейт.")]
        public advActionMB StateAction;
        [Tooltip("Группа, к которой принадлежит рельса. Определяет, в какой куче будет находится данная рельса за пределами грида.")] 
        public RailGroup group = null;
        private GridItem gridItem;
        private DragableObject dragItem;

        void OnEnable()
        {
            // Components are fetched lazily here and again in OnDisable, so subscribing and
            // unsubscribing never depend on an earlier callback having run.
            if (!gridItem)
                gridItem = GetComponent<GridItemComposite>();
            if (!dragItem)
                dragItem = GetComponent<DragableObject>();

            gridItem.OnItemOutsideGrid += OnItemOutsideGrid;
            gridItem.OnItemWrongMove += OnItemWrongMove;
            dragItem.OnDragStart += OnDragStart;
            // The action manager event is reached through the type, so the matching removal in
            // OnDisable stops disabled rails from reacting to actions.
            advActionsManager.OnActionExecute += OnActionExecute;
        }

        void OnActionExecute(advAction action)
        {
            if (StateAction && StateAction.Action == action)
            {
                PlaceToGroup(true);
            }
        }

        void OnDisable()
        {
            if (!gridItem)
                gridItem = GetComponent<GridItemComposite>();
            if (!dragItem)
                dragItem = GetComponent<DragableObject>();

            gridItem.OnItemOutsideGrid -= OnItemOutsideGrid;
            gridItem.OnItemWrongMove -= OnItemWrongMove;
            dragItem.OnDragStart -= OnDragStart;
            advActionsManager.OnActionExecute -= OnActionExecute;
        }

        System.Collections.IEnumerator Start()
        {
            // Waiting one frame before reading bInGrid lets every other object's Start run first.
            yield return null;
            if (!gridItem.bInGrid)
                PlaceToGroup(true);
        }


        bool OnItemOutsideGrid(GridItem item, DropZone zone)
        {
            PlaceToGroup(false);
            return true;
        }

        void OnItemWrongMove(GridItem item)
        {
            if (!gridItem.bInGrid)
            {
                dragItem.ReturnBackOnce = false;
                PlaceToGroup(false);

            }
        }

        void PlaceToGroup(bool atStart)
        {
            if (group)
            {
                // Converting to Vector2 drops z, so the rail ends at the group's x and y with z =
                // 0.
                Vector2 pos = group.transform.position;
                if (atStart)
                {
                    transform.position = pos;
                    OnPlacedToGroup();
                }
                else
                {
                    // After a tween, the rail joins the group only when the 0.2 s move ends, while
                    // an instant placement joins at once.
                    transform.DOMove(pos, 0.2f).OnComplete(() => OnPlacedToGroup());
                }
            }
        }

        void OnPlacedToGroup()
        {
            if (group)
                group.Add(this);
        }

        void OnDragStart(DragableObject dragable)
        {
            if (group && group.IsInGroup(this))
                group.Remove(this);
        }
    }

    public class RailGroup : MonoBehaviour
    {
        [Tooltip("Лейбл - к-во рельс в группе.")]
        public TextMesh Label;

        private List<Rail> Rails = new List<Rail>();

        void Start()
        {
            UpdateLabel();
        }

        public void Add(Rail rail)
        {
            // Adding a rail that is already listed only refreshes the label.
            if(!Rails.Contains(rail))
                Rails.Add(rail);
            UpdateLabel();
        }

        public void Remove(Rail rail)
        {
            Rails.Remove(rail);
            UpdateLabel();
        }

        public bool IsInGroup(Rail rail)
        {
            return Rails.Contains(rail);
        }

        void UpdateLabel()
        {
            int count = Rails.Count;
            if (Label)
                Label.text = count > 0 ? count.ToString() : string.Empty; 
        }
    }
}
