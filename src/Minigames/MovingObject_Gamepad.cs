/*
 * Gamepad helper for a draggable piece: while gamepad mode is on, it shows a put icon during a
 * drag and hides the player cursor, restoring both when the drag ends or the component is
 * disabled. It enables itself from GamepadManager's current state and its OnActivate event, and
 * listens to the DragableObject only while enabled.
 */
namespace Minigames
{
    using UnityEngine;
    using PRIRATIX;

    public class MovingObject_Gamepad : MonoBehaviour
    {
        [Tooltip("Префаб иконки - положить итем.")]
        public GamepadZoneIcon PutIconPrefab;

        DragableObject MyDragable;

        bool IsOver;
        bool IsMoving;
        GamepadZoneIcon PutIcon;

        void Awake()
        {
            MyDragable = GetComponent<DragableObject>();
        }

        void OnEnable()
        {
            // OnEnable runs before Start, so these handlers are attached at once and removed again
            // if Start finds the gamepad off.
            if (MyDragable)
            {
                MyDragable.OnZoneOver += OnPieceOver;
                MyDragable.OnDragStart += OnPieceMoveStart;
                MyDragable.OnDragEnd += OnPieceMoveEnd;
            }
        }

        void OnDisable()
        {
            if (MyDragable)
            {
                MyDragable.OnZoneOver -= OnPieceOver;
                MyDragable.OnDragStart -= OnPieceMoveStart;
                MyDragable.OnDragEnd -= OnPieceMoveEnd;
            }
            // Disabling mid-drag would otherwise leave the put icon on screen and the cursor hidden.
            if (PutIcon)
                DestroyObject(PutIcon.gameObject);
            if (IsMoving && PutIconPrefab)
                PlayerCursor.SetVisible(true, gameObject);
            IsMoving = false;
        }

        void Start()
        {
            this.enabled = SingletonMB<GamepadManager>.Instance.IsGamepadEnabled;
            GamepadManager.OnActivate += OnGamepadActivate;
        }

        void OnDestroy()
        {
            GamepadManager.OnActivate -= OnGamepadActivate;
        }

        void OnGamepadActivate(bool bActive)
        {
            this.enabled = bActive;
        }

        /// <summary>
        /// The old icon is always destroyed first; a new one is created only while moving with a
        /// prefab set, and bOver is just stored. The return is true only when an icon was created.
        /// </summary>
        bool OnPieceOver(GestureObjectBase obj, bool bOver)
        {
            bool b = false;
            if (PutIcon)
                DestroyObject(PutIcon.gameObject);
            if (SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
            {
                if (IsMoving && PutIconPrefab)
                {
                    PutIcon = GamepadZoneIcon.Create(PutIconPrefab, transform, transform.position);
                    b = true;
                }
            }
            IsOver = bOver;
            return b;
        }

        void OnPieceMoveStart(DragableObject obj)
        {
            IsMoving = true;
            OnPieceOver(MyDragable, IsOver);
            // Cursor hiding and showing both depend on PutIconPrefab, so each hide is paired with
            // a show at move end or on disable.
            if (PutIconPrefab)
                PlayerCursor.SetVisible(false, gameObject);
        }

        void OnPieceMoveEnd(DragableObject obj)
        {
            IsMoving = false;
            OnPieceOver(MyDragable, IsOver);
            if (PutIconPrefab)
                PlayerCursor.SetVisible(true, gameObject);
        }
    }
}
