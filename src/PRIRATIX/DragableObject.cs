/*
 * Lets an object be dragged by pointer or touch. DragStart records the start state, raises sorting
 * and either moves the object directly or parents it to a temporary cursor transform. DragMove
 * then moves whichever of the two carries it. DragDrop asks drop handlers whether a zone accepts
 * the object. DragEnd measures a swipe, raises end events, and then leaves the object in place,
 * snaps it back, or plays ReturnBackEffect before DragEnded clears DragStarted. DragStarted blocks
 * a second DragStart until DragEnded or OnDisable clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace PRIRATIX
{
	public class DragableObject : GestureObjectBase
	{
		/// <summary>
		/// Ограничения для начала драга.
		/// </summary>
		public enum RestrictionStyle
		{
			/// <summary>
			/// Без ограничений.
			/// </summary>
			None,
			/// <summary>
			/// По горизонтали. Драг должен быть достаточно горизонтальным, чтобы его обрабатывало. В противном случае - не обработает.
			/// </summary>
			Horizontal,
			/// <summary>
			/// По вертикали. Драг должен быть достаточно вертикальным, чтобы его обрабатывало. В противном случае - не обработает.
			/// </summary>
			Vertical
		}

		/// <summary>
		/// Ограничения по направлениям перемещений.
		/// </summary>
		public enum directionStyle
		{
			/// <summary>
			/// Без ограничения. Если бросать объект за пределы устройства, - вылетит.
			/// </summary>
			None,
			/// <summary>
			/// Ограничение по горизонтальному перемещению. Если бросить его за пределы горизонтали - он вернется.
			/// </summary>
			HorizontalMove,
			/// <summary>
			/// Ограничение по вертикальному перемещению. Если бросить его за пределы вертикали - он вернется.
			/// </summary>
			VerticalMove
		}

		public delegate void DragStartHandler(DragableObject obj);
		public static event DragStartHandler OnDragStartBroadcast;
		public delegate void DragStartHandler2(DragableObject obj);
		public event DragStartHandler2 OnDragStart;
		
		public delegate void DragEndHandler(DragableObject obj);
		public static event DragEndHandler OnDragEndBroadcast;
		public delegate void DragEndHandler2(DragableObject obj);
		public event DragEndHandler2 OnDragEnd;
		
		public delegate void DragMoveHandler(DragableObject obj);
		public static event DragMoveHandler OnDragMoveBroadcast;
		public delegate void DragMoveHandler2(DragableObject obj);
		public event DragMoveHandler2 OnDragMove;
		
		public delegate bool DropHandler(DragableObject obj, DropZone zone);
		public static event DropHandler OnDropBroadcast;
		public delegate bool DropHandler2(DragableObject obj, DropZone zone);
		public event DropHandler2 OnDrop;
		
		/// <summary>
		/// Copied into ReturnBackOnce at DragStart, so changing it mid-drag only affects the next
		/// drag.
		/// </summary>
		[SerializeField] bool ReturnBack = true;
		[System.NonSerialized, HideInInspector]
		public bool ReturnBackOnce; // Значение ReturnBack, запомненное на время текущего драга
		public void SetReturnBack (bool bBack) { ReturnBack = bBack; }
		public bool GetReturnBack() { return ReturnBack; }

		public gzEffect ReturnBackEffect;
		[System.NonSerialized, HideInInspector]
		public bool ReturnBackEffectOnce; // т.к. effect не может быть null.

		public bool HideCursorIcon = true;
		public bool allowClickClick = true;
		
		/// <summary>
		/// Величина, на которую смещается сортировка на время драга.
		/// </summary>
		[Tooltip("Величина, на которую смещается сортировка на время драга.")]
		public int SortingOffset = 1000;
		/// <summary>
		/// Local position captured at DragStart; BackPosition writes it back as a local position.
		/// </summary>
		private Vector3 back_position;
		/// <summary>
		/// Parent before the object was attached to the cursor. It stays null when AttachToCursor
		/// is off, which makes RestoreParent and ContinueDrag leave the parent alone.
		/// </summary>
		private Transform back_parent;
		[System.NonSerialized]
		public bool DragStarted;

		/// <summary>
		/// Temporary GameObject placed under the GestureManager while AttachToCursor is on; the
		/// dragged object is parented to it and follows it.
		/// </summary>
		private Transform cursor;
		private Camera CurrentCamera;
		/// <summary>
		/// World offset from the pointer to the object at grab time, so the object keeps its
		/// relative position instead of jumping under the pointer; zero when CursorCentering is on.
		/// </summary>
		private Vector3 delta_pos;
		
		public bool CursorCentering;
		public Transform CursorPoint;
		public bool LongTouchBeforeDrag;
		public bool HideChilds;
		public bool AttachToCursor;
		/// <summary>
		/// Only used by HorizontalMove and only when non-zero. Local x is clamped between
		/// contentSize and 0, e.g. -500 keeps x within [-500, 0].
		/// </summary>
		public float contentSize;
		/// <summary>
		/// Ограничения по направлениям перемещений.
		/// </summary>
		[Tooltip("Ограничения по направлениям перемещений.")]
		public directionStyle direction;
		/// <summary>
		/// Ограничения для начала драга.
		/// </summary>
		[Tooltip("Ограничения для начала драга.")]
		public RestrictionStyle Restriction;
		[SerializeField, HideInInspector] protected Cursor _cursor;
		public Cursor Cursor
		{
			get { return _cursor; }
			set { _cursor = value; }
		}
		
		public Camera GetCamera()
		{
			return CurrentCamera;
		}
		
		bool _clickClick;
		public bool IsClickClick{	get{return _clickClick;} set{_clickClick = value;} }
		[System.NonSerialized]
		public bool IsSwipe;
		/// <summary>
		/// Real time and object screen position at DragStart, compared by CheckSwipe at drop and
		/// end.
		/// </summary>
		float DragStartTime;
		Vector3 DragStartScreenPos;
		[System.NonSerialized]
		public bool DragContinue;
		/// <summary>
		/// Holds only the children that ShowChilds(false) deactivated, so children already inactive
		/// stay inactive when they are shown again.
		/// </summary>
		List<GameObject> HidedObjects;
		/// <summary>
		/// Click-click dragging is switched off unless the object has an advInventoryItemVisual
		/// component.
		/// </summary>
		public override void OnEnable()
		{
			base.OnEnable();
			if(this.gameObject.GetComponent<Adv.advInventoryItemVisual>() == null)
			{
				IsClickClick = false;
				allowClickClick = false;
			}
		}
		
		/// <summary>
		/// Reuses an existing cursor; the new one copies this object's layer and hangs under the
		/// GestureManager transform.
		/// </summary>
		void CreateCursor()
		{
			if(cursor != null)
				return;
			GameObject go = new GameObject();
			if(go != null)
			{
				go.name = "Cursor_" + gameObject.name;
				go.layer = gameObject.layer;
				cursor = go.transform;
				cursor.parent = SingletonMB<GestureManager>.Instance.transform;
			}
		}
		
		void DestroyCursor()
		{
			if(cursor != null)
			{
				Destroy(cursor.gameObject);
				cursor = null;
			}
		}
		
		/// <summary>
		/// Finds the camera lazily and does nothing when there is none or no cursor exists; z is
		/// forced to 0.
		/// </summary>
		void MoveCursor(Vector3 pos)
		{
			if(CurrentCamera == null)
			{
				CurrentCamera = GestureManager.FindObjectCamera(gameObject);
				if(CurrentCamera == null)
				{
					return;
				}
			}
			if(cursor == null)
			{
				return;
			}
			Vector3 point = CurrentCamera.ScreenToWorldPoint(pos);
			point.z = 0;
			cursor.position = point;
		}
		
		/// <summary>
		/// The pointer's world point plus delta_pos is applied per direction: HorizontalMove keeps
		/// the current y and VerticalMove keeps the current x.
		/// </summary>
		void MoveObject(Vector3 pos)
		{
			if(CurrentCamera == null)
			{
				CurrentCamera = GestureManager.FindObjectCamera(gameObject);
				if(CurrentCamera == null)
				{
					return;
				}
			}
			Vector3 point = CurrentCamera.ScreenToWorldPoint(pos);
			point.z = 0;
			switch(direction)
			{
			case directionStyle.None:
				transform.position = point + delta_pos;
				break;
			case directionStyle.HorizontalMove:
				// Assigning a Vector2 to position also sets z to 0.
				transform.position = new Vector2(point.x + delta_pos.x, transform.position.y);  

				if(contentSize != 0)
				{
					if(transform.localPosition.x > 0)
					{
						transform.localPosition = new Vector2(0, transform.localPosition.y);
					}
					else if(transform.localPosition.x < contentSize)
					{
						transform.localPosition = new Vector2(contentSize, transform.localPosition.y);
					}
				}
				break;
			case directionStyle.VerticalMove:
				transform.position = new Vector2(transform.position.x, point.y + delta_pos.y);  
				break;
			}
		}
		
		/// <summary>
		/// Direction from vec1 to vec2 in degrees, in the range -180 to 180.
		/// </summary>
		float AngleInDeg(Vector3 vec1, Vector3 vec2)
		{
			return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x) * 180.0f / Mathf.PI;
		}
		
		// true - если можно драгать
		bool CheckRestriction(Vector3 pos, Vector3 startPos)
		{
			// Example: a drag from (0,0) to (100,20) gives about 11.3°, which passes Horizontal;
			// (100,40) gives about 21.8°, which fails Horizontal and passes Vertical. Abs makes up
			// and down symmetric, and leftward drags land near 180°.
			bool res = true;
			
			if(Restriction != RestrictionStyle.None)
			{
				//  ищем направление drag'а
				if(Restriction == RestrictionStyle.Horizontal)
				{
					float fAngle = Mathf.Abs(AngleInDeg(startPos, pos));
					res = fAngle < 17.5f || fAngle > 162.5f;
				}
				else if(Restriction == RestrictionStyle.Vertical)
				{
					float fAngle = Mathf.Abs(AngleInDeg(startPos, pos));
					res = fAngle >= 17.5f && fAngle <= 162.5f;
				}
			}
			
			return res;
		}
		
		/// <summary>
		/// Returns false without changing state when a drag is already running, when the angle
		/// restriction fails (not checked for click-click), or when no camera is found; otherwise
		/// it starts the drag and returns true.
		/// </summary>
		public virtual bool DragStart(Vector3 pos, Vector3 startPos, bool bClickClick)
		{
			if(DragStarted)
				return false;
			if(!bClickClick && !CheckRestriction(pos, startPos))
				return false;
			if(CurrentCamera == null)
			{
				CurrentCamera = GestureManager.FindObjectCamera(gameObject);
				if(CurrentCamera == null)
				{
					return false;
				}
			}

			// Real time and the object's screen position at the start, the reference for the swipe
			// test.
			DragStartTime = Time.realtimeSinceStartup;
			DragStartScreenPos = CurrentCamera.WorldToScreenPoint(transform.position);

			DragStarted = true;
			IsSwipe = false;

			ReturnBackOnce = ReturnBack;
			ReturnBackEffectOnce = ReturnBackEffect != null; 	// Т.к. мы это запоминаем, то, если в процессе выполнения ReturnBackEffect делаются какие-то переключения он НЕ перезапишется, т.к. в нем нет смысла, а сбивать ход работы.
																// Ну и плюс делает весь механизм универсальным. Если ReturnBackEffect != null - он обязательно сработает.

			back_position = transform.localPosition;
			// Reset first so that CursorCentering leaves a zero offset.
			delta_pos.Set(0, 0, 0);
			Vector3 point = CurrentCamera.ScreenToWorldPoint(pos);
			point.z = 0;
			if(!CursorCentering)
				delta_pos = transform.position - point;
			else
			{
				transform.position = point;
			}
			if(!AttachToCursor)
			{
				// Applies direction limits and contentSize clamping right away.
				MoveObject(pos);
				back_parent = null;
			}
			else
			{
				// The object is reparented under the cursor with its world position kept, so later
				// DragMove calls move only the cursor.
				CreateCursor();
				MoveCursor(pos);
				Vector3 objPos = transform.position;
				back_parent = transform.parent;
				transform.parent = cursor;
				transform.position = objPos;
			}
			// Raises sorting for the object and every descendant; RestoreParent subtracts the same
			// amount.
			ChangeSort(gameObject, SortingOffset);
			if(HideChilds)
			{
				ShowChilds(false);
			}
			_clickClick = bClickClick;
			if(OnDragStartBroadcast != null)
			{
				OnDragStartBroadcast(this);
			}
			if (OnDragStart != null)
			{
				OnDragStart(this);
			}
			if (bClickClick)
			{
				// Tweens local y to 50 over 0.5 s with DOTween as the click-click pickup.
				transform.DOLocalMoveY (50, 0.5f);
			}
			return true;
		}
		
		/// <summary>
		/// Does not check DragStarted; events fire on every call after the object or cursor has
		/// moved.
		/// </summary>
		public virtual void DragMove(Vector3 pos)
		{
			if(AttachToCursor)
				MoveCursor(pos);
			else
				MoveObject(pos);

			if(OnDragMoveBroadcast != null)
			{
				OnDragMoveBroadcast(this);
			}
			if (OnDragMove != null)
			{
				OnDragMove(this);
			}
		}
		
		/// <summary>
		/// Undoes the sort raise and, when attached, puts the object back under its old parent.
		/// ContinueDrag redoes both, so the two calls must alternate or the sorting drifts by
		/// SortingOffset each time.
		/// </summary>
		public void RestoreParent()
		{
			ChangeSort(gameObject, -SortingOffset);
			if(back_parent != null)
			{
				transform.parent = back_parent;
			}
		}
		
		public void ContinueDrag()
		{
			ChangeSort(gameObject, SortingOffset);
			if(back_parent != null)
			{
				transform.parent = cursor;
			}
		}
		
		/// <summary>
		/// Events fire before the return decision, so handlers can still change ReturnBackOnce or
		/// ReturnBackEffectOnce.
		/// </summary>
		public virtual void DragEnd()
		{
			CheckSwipe();

			if(OnDragEndBroadcast != null)
			{
				OnDragEndBroadcast(this);
			}
			if (OnDragEnd != null)
			{
				OnDragEnd(this);
			}

			if (ReturnBackOnce == false)
			{
				DragEnded();
			}
			else if (ReturnBackEffectOnce == false)
			{
				BackPosition();
				DragEnded();
			}
			else
			{
				// DragEnded is handed to effect.WaitForAnimation, so DragStarted stays true and
				// DragStart refuses a new drag until that callback runs; without an effect object
				// the drag ends at once.
				gzEffect effect = ReturnBackEffect.ApplyForObject(gameObject);
			
				if (effect)
				{
					effect.WaitForAnimation (() => {
						DragEnded ();
					});
					effect.WaitForAnimation (() => {
						effect.DestroyAll();
					});
				}
				else
				{
					DragEnded();
				}
			}
			
			// Runs in every branch, including while an effect is still playing.
			DestroyCursor();
		}
		
		protected void BackPosition()
		{
			transform.localPosition = back_position;
		}
		
		protected void DragEnded()
		{
			DragStarted = false;
			if(HideChilds)
			{
				ShowChilds(true);
			}
		}
		
		/// <summary>
		/// Measures how far the object moved on screen, not the pointer. Example: with thresholds
		/// of 50 px and 200 ms, 80 px in 0.15 s is a swipe, while 80 px in 0.3 s or 30 px at any
		/// speed is not. Without a camera IsSwipe stays false.
		/// </summary>
		void CheckSwipe()
		{
			IsSwipe = false;
			if(CurrentCamera != null)
			{
				Vector3 delta = DragStartScreenPos - CurrentCamera.WorldToScreenPoint(transform.position);
				if(delta.magnitude > SingletonMB<GestureManager>.Instance.Params.SwipeDistanceTreshold)
				{
					float dT = Time.realtimeSinceStartup - DragStartTime;
					if(dT <= (SingletonMB<GestureManager>.Instance.Params.SwipeTimeTreshold / 1000.0f))
					{
						IsSwipe = true;
					}
				}
			}
		}
		
		// true - кинул
		public virtual bool DragDrop(DropZone zone)
		{
			// Drop handlers (GridItem) read IsSwipe, and the drop comes before DragEnd.
			CheckSwipe();
			bool bRes = false;
			if(OnDropBroadcast != null)
			{
				// Static handlers run first, every one of them; the per-object one is asked only
				// when they all decline.
				foreach(DropHandler handler in OnDropBroadcast.GetInvocationList())
				{
					bRes = handler(this, zone) || bRes;
				}
			}
			if(!bRes && OnDrop != null)
			{
				bRes = OnDrop(this, zone);
			}
			return bRes;
		}
		
		/// <summary>
		/// On each object only the first of UISprite depth, tk2dSprite SortingOrder or Renderer
		/// sortingOrder is changed, then every child is handled recursively.
		/// </summary>
		void ChangeSort(GameObject obj, int dSort)
		{
			UISprite uiSprite = obj.GetComponent<UISprite>();
			if(uiSprite)
			{
				uiSprite.depth += dSort;
			}
			else
			{
				tk2dSprite tk2dSprite = obj.GetComponent<tk2dSprite>();
				if(tk2dSprite)
				{
					tk2dSprite.SortingOrder += dSort;
				}
				else
				{
					Renderer renderer = obj.GetComponent<Renderer>();
					if(renderer)
					{
						renderer.sortingOrder += dSort;
					}
				}
			}
			foreach(Transform child in obj.transform)
			{
				ChangeSort(child.gameObject, dSort);
			}
		}
		
		/// <summary>
		/// Only direct children are hidden; each call with false replaces the previous list.
		/// </summary>
		void ShowChilds(bool bShow)
		{
			if(!bShow)
			{
				HidedObjects = new List<GameObject>();
				foreach(Transform child in transform)
				{
					if(child.gameObject.activeSelf)
					{
						child.gameObject.SetActive(bShow);
						HidedObjects.Add(child.gameObject);
					}
				}
			}
			else if(HidedObjects != null)
			{
				foreach(GameObject obj in HidedObjects)
				{
					obj.SetActive(bShow);
				}
				HidedObjects.Clear();
			}
		}
		
		/// <summary>
		/// Looks up RootObject on the top of the hierarchy; a null argument gives null.
		/// </summary>
		static RootObject GetRootObject(DragableObject dragable)
		{
			if(dragable == null)
			{
				return null;
			}
			
			return dragable.gameObject.transform.root.GetComponent<RootObject>();
		}
		
		/// <summary>
		/// With no RootObject it logs an error and reports not paused.
		/// </summary>
		bool IsPause(RootObject rootObject)
		{
			if(rootObject == null)
			{
				Debug.LogError("advGestureManager: root_obj == null");
				return false;
			}
			return rootObject.bPaused;
		}
		
		protected override void ProcessZoneOver(bool bOver)
		{
			if(!bOver)
			{
				base.ProcessZoneOver(bOver);
			}
			else
			{
				// _cursor takes precedence over the inherited _overCursor when both are set.
				Cursor scur = _cursor ? _cursor : _overCursor;
				if (scur != null)
				{
					if(!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
					{
						SingletonMB<PlayerCursor>.Instance.SetCursor(scur);
					}
					else if(scur.GamepadIcon)
					{
						_gamepadIcon = GamepadZoneIcon.Create(scur.GamepadIcon, transform,new Vector3(0,0,0));
					}
				}
			}
		}

		/// <summary>
		/// Clearing DragStarted lets a re-enabled object be dragged again, even if a drag or return
		/// effect was still running.
		/// </summary>
		void OnDisable()
		{
			DragStarted = false;
			base.OnDisable();
		}
	}
}
