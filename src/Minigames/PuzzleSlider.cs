/*
 * Moves an object along a DOTween path as the player drags it and keeps its place as a fraction
 * from 0 to 1 along that path. Awake hooks the DragableObject's drag start, move and drop events.
 * Each drag move projects the pointer onto the path. A drop either ends the move at once or first
 * tweens the slider to the nearest grid point. A finished move raises OnMoveEnd, then CheckForWin
 * tests the target, raises OnRightPosition and saves the place in the Profile as a whole percent,
 * keyed by object name and scene, which LoadPosition reads back in Start.
 */
using UnityEngine;
using PRIRATIX;
using DG.Tweening;


namespace Minigames
{
    public class PuzzleSlider : MonoBehaviour
    {
        #region Events

        public delegate void OnControllerHandler(PuzzleSlider item);
        public event OnControllerHandler OnMoveBegin;
        public event OnControllerHandler OnMove;
        public event OnControllerHandler OnMoveEnd;
        /// <summary>
        /// Срабатывает, когда ползунок устанавливается в правильное положение (с учетом TargetPrecision)
        /// </summary>
        public event OnControllerHandler OnRightPosition;

        #endregion

        #region Public fields

        /// <summary>
        /// Выравнивание на сетку 
        /// </summary>
        [Tooltip("Выравнивание на сетку")]
        public bool AlignToGrid = false;
        /// <summary>
        /// Количество позиций сетки (включая края)
        /// </summary> 
        [Tooltip("Количество позиций сетки (включая края)")]
        public int GridPoints = 5;
        /// <summary>
        /// Время анимации доводки до точки сетки. (принимает значения от заданного на максимальном отрезке и до нуля на минимальном
        /// </summary> 
        [Tooltip("Время анимации доводки до точки сетки. (принимает значения от заданного на максимальном отрезке и до нуля на минимальном")]
        public float GridAnimationTime = 0.2f;
        /// <summary>
        /// Текущая позиция: В процентах, если AlignToGrid = false. Номер позиции в противном случае. Задать -1, чтобы позиция была автоматически получена
        /// </summary> 
        [Tooltip("Текущая позиция: В процентах, если AlignToGrid = false. Номер позиции в противном случае. Задать -1, чтобы позиция была автоматически получена")]
        public int StartPosition = -1;
        /// <summary>
        /// Выигрышная позиция: В процентах, если AlignToGrid = false. Номер позиции в противном случае. Нумерация от 1. Задать -1, чтобы для данного слайлера не проверять правильность позиции.
        /// </summary>
        [Tooltip("Выигрышная позиция: В процентах, если AlignToGrid = false. Номер позиции в противном случае. Нумерация от 1. Задать -1, чтобы для данного слайлера не проверять правильность позиции.")]
        public int TargetPosition = 1;
        /// <summary>
        /// Допуск при рассчете выигрыша в процентах. Актуально только в случае AlignToGrid = false
        /// </summary>
        [Tooltip("Допуск при рассчете выигрыша в процентах. Актуально только в случае AlignToGrid = false")]
        public int TargetPrecision = 10;
        /// <summary>
        /// Если false - при уставке в правильную позицию больше не дает двигать ползунок
        /// </summary>
        [Tooltip("Если false - при уставке в правильную позицию больше не дает двигать ползунок")]
        public bool CanChangeWinPosition = true;

        #endregion

        #region Protected fields

        protected DragableObject drag = null;
        /// <summary>
        /// Fraction along the path, 0 at its start and 1 at its end; it is also the value that is
        /// saved and tested against the target.
        /// </summary>
        protected float position = 0f;
        protected float MoveTo_position = 0f;
        /// <summary>
        /// True only while the snap tween in AlignObjectToGrid runs; it is cleared in the tween's
        /// OnComplete.
        /// </summary>
        [HideInInspector]
        public bool bAutoMoving = false;

        public float Position { get { return position; } }

        #endregion

        public DOTweenPath Path = default(DOTweenPath);
        public AudioSource MoveSound = null;
        public gzEffect MoveEndEffect = null;

        private string _SceneName;

        /// <summary>
        /// The scene name is looked up once from the transform and cached; together with the object
        /// name it scopes the Profile key.
        /// </summary>
        protected string SceneName
        {
            get
            {
                if (_SceneName == null)
                {
                    _SceneName = PRIRATIX.SceneManager.GetSceneName(transform);
                }
                return _SceneName;
            }
        }

        private void Awake()
        {
            drag = GetComponent<DragableObject>();

            if (drag)
            {
                // Drag start raises OnMoveBegin and starts the move sound, which OnMoveCompleted
                // stops.
                drag.OnDragStart += (obj) =>
                {
                    if (OnMoveBegin != null) OnMoveBegin(this);
                    if (MoveSound) MoveSound.Play();
                };
                drag.OnDragMove += Drag_OnDragMove;
                drag.OnDrop += Drag_OnDrop;
            }

            if (!Path) Path = GetComponent<DOTweenPath>();
        }


        /// <summary>
        /// The place is loaded first so the win test at start sees the restored or initial
        /// position; a slider that is already on target raises OnRightPosition here.
        /// </summary>
        protected void Start()
        {
            LoadPosition();
            CheckForWin();
        }

        protected virtual bool Drag_OnDrop(DragableObject obj, DropZone zone)
        {
            // Puts the transform back exactly on the path at the last projected position; with a
            // grid, the move only ends once the snap tween completes.
            SetCurrentPosition(position, Path);
            if (AlignToGrid)
            {
                AlignObjectToGrid();
            }
            else
            {
                OnMoveCompleted();
            }

            drag.ReturnBackOnce = false;
            return true;
        }

        /// <summary>
        /// A TargetPosition of -1 turns checking off, so the slider always counts as right. On a
        /// grid, position is rounded to the nearest point and compared with the 1-based target:
        /// with GridPoints 5, position 0.6 gives 0.6*4+0.5 = 2.9, truncated to 2, which matches
        /// TargetPosition 3. Off the grid the target is a percentage: position 0.42 against a
        /// target of 50 gives a gap of 8, which is inside a precision of 10.
        /// </summary>
        public virtual bool IsInTargetPosition()
        {
            if (TargetPosition == -1) return true;

            if (AlignToGrid)
            {
                int _pos = (int)(position * (GridPoints - 1) + 0.5f);
                return _pos == (TargetPosition - 1);
            }
            else
            {
                return Mathf.Abs(position * 100f - TargetPosition) < TargetPrecision;
            }
        }

        /// <summary>
        /// Runs after each finished move and at start. With CanChangeWinPosition off, a slider on
        /// target has its drag disabled. The position is saved whether or not it is right.
        /// </summary>
        protected void CheckForWin()
        {
            if (IsInTargetPosition())
            {
                if (!CanChangeWinPosition && drag)
                {
                    drag.enabled = false;
                }
                if (OnRightPosition != null) OnRightPosition(this);
            }
            SavePosition();
        }

        public void AlignObjectToGrid()
        {
            bAutoMoving = true;

            if (drag)
            {
                drag.enabled = false;
            }

            // The nearest grid index comes from rounding: position 0.6 with 5 points gives index
            // 2, so MoveTo_position is 2/4 = 0.5.
            int _pos = (int)(position * (GridPoints - 1) + 0.5f);

            MoveTo_position = (float)_pos / (float)(GridPoints - 1);

            // Tween time scales with the distance measured in grid steps. Moving 0.1 with a step
            // of 0.25 is 0.4 of a step, so a GridAnimationTime of 0.2 seconds becomes 0.08
            // seconds. A slider that already sits on a point gets zero time.
            float A_time = GridAnimationTime * Mathf.Abs((MoveTo_position - position) / (1f / (GridPoints - 1)));

            // Each tween step goes through SetCurrentPosition, so the transform follows the path
            // rather than a straight line.
            DOTween.To(() => position, x => SetCurrentPosition(x, Path), MoveTo_position, A_time).OnComplete(() =>
                {
                    bAutoMoving = false;

                    // Re-enabled before the win check, which locks a right slider when
                    // CanChangeWinPosition is off.
                    if (drag)
                    {
                        drag.enabled = true;
                    }

                    OnMoveCompleted();
                });
        }

        protected void OnMoveCompleted()
        {
            if (OnMoveEnd != null) OnMoveEnd(this);

            if (MoveSound) MoveSound.Stop();

            if (MoveEndEffect)
            {
                gzEffect.InstantiateEffect(MoveEndEffect, transform, false, true);
            }

            CheckForWin();
        }

        /// <summary>
        /// Projects the dragged object's world position onto the path, so the slider stays on the
        /// path however the pointer moves.
        /// </summary>
        protected virtual void Drag_OnDragMove(DragableObject obj)
        {
            position = GetNearestPositionOnPath(obj.transform, Path, obj.transform.position);
            SetCurrentPosition(position, Path);

            if (OnMove != null) OnMove(this);
        }

        /// <summary>
        /// Finds the path fraction nearest to a point in two stages. A coarse pass splits 0..1 into
        /// ten segments and keeps the one whose two ends have the smallest summed squared distance.
        /// Then 100 halving steps move whichever end is farther to the midpoint. For a point
        /// nearest the path at 0.35, the coarse pass picks 0.3..0.4 and the halving narrows onto
        /// 0.35. A missing path returns 0.
        /// </summary>
        public static float GetNearestPositionOnPath(Transform obj, DOTweenPath pth, Vector3 position)
        {
            if (pth == null) return 0f;

            // A local path gives points in the parent's space, the same space that localPosition
            // uses in SetCurrentPosition, so the world point is converted first.
            if (pth.isLocal)
            {
                Vector3 vec = obj.transform.parent.InverseTransformPoint(position);
                position = vec;
            }

            // PathGetPoint needs an initialized tween, so initialization is forced here.
            if (!pth.tween.IsInitialized())
                pth.tween.ForceInit();


            float a = 0f;
            float b = 1f;
            float dist_sum = 100000000f;

            for (int i = 0; i < 10; i++)
            {
                float u = 0.1f * i;
                float v = 0.1f * (i + 1);

                float dist1 = (position - pth.tween.PathGetPoint(u)).sqrMagnitude;
                float dist2 = (position - pth.tween.PathGetPoint(v)).sqrMagnitude;

                if (dist1 + dist2 < dist_sum)
                {
                    a = u; b = v;
                    dist_sum = dist1 + dist2;
                }
            }

            float dist3 = (position - pth.tween.PathGetPoint(a)).sqrMagnitude;
            float dist4 = (position - pth.tween.PathGetPoint(b)).sqrMagnitude;

            for (int i = 0; i < 100; i++)
            {
                float w = (a + b) * 0.5f;
                float dist5 = (position - pth.tween.PathGetPoint(w)).sqrMagnitude;

                // dist5 is the squared distance at the new midpoint; it becomes the stored
                // distance of the end it replaces.
                if (dist3 > dist4) { a = w; dist3 = dist5; }
                else { b = w; dist4 = dist5; }
            }

            float minPosition = (a + b) * 0.5f;
            return minPosition;
        }

        /// <summary>
        /// position is stored even when there is no path or tween to move the transform along.
        /// </summary>
        public void SetCurrentPosition(float pos, DOTweenPath pth)
        {
            position = pos;

            if (pth == null || pth.tween == null) return;

            transform.localPosition = pth.tween.PathGetPoint(position);
        }

        public void SetCurrentPosition(float pos)
        {
            SetCurrentPosition(pos, Path);
        }

        /// <summary>
        /// A saved whole percent takes precedence over StartPosition. A StartPosition of -1
        /// projects the object's current place onto the path. Otherwise, on a grid it is a 0-based
        /// index, so 2 of 5 points gives 2/4 = 0.5, and off the grid it is a percentage, so 30
        /// gives 0.3.
        /// </summary>
        protected virtual void LoadPosition()
        {
            if (Profile.IsLocalVarExist(name, SceneName))
            {
                position = (float)Profile.LoadLocalVar<int>(name, SceneName) / 100f;
            }
            else
            {
                if (StartPosition == -1)
                {
                    position = GetNearestPositionOnPath(transform, Path, transform.position);
                }
                else
                {
                    if (AlignToGrid)
                    {
                        position = (float)StartPosition / (float)(GridPoints - 1);
                    }
                    else
                    {
                        position = (float)StartPosition / 100f;
                    }
                }
            }

            SetCurrentPosition(position, Path);
        }

        protected virtual void SavePosition()
        {
            // Saved as a rounded whole percent: 0.333 is saved as 33 and loads back as 0.33, which
            // still rounds to the same grid point.
            Profile.SaveLocalVar<int>(name, (int)(position * 100f + 0.5f), SceneName);
        }

        /// <summary>
        /// Dragging is allowed only while the slider is active, and only if moving off a right
        /// place is permitted or the slider is not on target yet.
        /// </summary>
        internal void SetEnabled(bool bActive)
        {
            if (drag)
            {
                drag.enabled = bActive && (CanChangeWinPosition || !IsInTargetPosition());
            }
        }
    }
}
