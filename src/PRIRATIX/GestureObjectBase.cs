/*
 * Base for every gesture target. OnEnable registers it with the GestureManager and OnDisable
 * unregisters it. Start builds a HitTester for HitTestObject, or for this object when none is set,
 * unless DontCheckHit is on. ZoneOver lets hover handlers claim enter and leave; otherwise
 * ProcessZoneOver switches the player cursor, or shows a gamepad icon when a gamepad is active.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class GestureObjectBase : MonoBehaviour
	{
		[SerializeField] protected int _priority;
		[SerializeField] protected bool _allowTouchDisabledZones;
		[SerializeField] protected Cursor _overCursor;
		[SerializeField] protected GameObject _hitTestObject;
		[SerializeField] protected bool _workOnPause; // работа при паузе
		
		protected HitTester hitTester;
		public int Priority
		{
			get { return _priority; }
			set
			{
				_priority = value;
				// The manager's list is only flagged dirty at runtime, so changing the priority in
				// the editor outside play mode does not touch the singleton.
				if(!Application.isEditor || Application.isPlaying)
				{
					SingletonMB<GestureManager>.Instance.GestureObjectsListIsDirty = true;
				}
			}
		}
		public bool AllowTouchDisabledZones
		{
			get { return _allowTouchDisabledZones; }
			set { _allowTouchDisabledZones = value; }
		}
		public Cursor OverCursor
		{ 
			get { return _overCursor; }
			set { _overCursor = value; }
		}
		public GameObject HitTestObject
		{
			get { return _hitTestObject; }
			set { _hitTestObject = value; }
		}
		public bool WorkOnPause
		{
			get { return _workOnPause; }
			set { _workOnPause = value; }
		}
		
		public delegate bool OverHandler(GestureObjectBase obj, bool bOver);
		public static event OverHandler OnZoneOverBroadcast;
		public delegate bool OverHandler2(GestureObjectBase obj, bool bOver);
		public event OverHandler2 OnZoneOver;

		//---------
		protected Collider2D myCollider2D;// only collider2D can be non convex
		
		
		

		protected void Awake()
		{
		}
		
		public virtual void OnEnable()
		{
			SingletonMB<GestureManager>.Instance.AddGestureObject(this);
			myCollider2D = GetComponent<Collider2D>();
		}
		
		protected void OnDisable()
		{
			if (SingletonMB<GestureManager>.Instance)
			{
				SingletonMB<GestureManager>.Instance.RemoveGestureObject(this);
			}
		}

		/// <summary>
		/// The tester is built here rather than in OnEnable, so until Start runs HitTest returns
		/// false unless DontCheckHit is set.
		/// </summary>
		protected void Start()
		{
			if(!this.DontCheckHit)
				hitTester = new HitTester(_hitTestObject == null ? gameObject : _hitTestObject, _objectCamera);
		}

		protected void OnDestroy()
		{
		}

		protected GamepadZoneIcon _gamepadIcon;
		public GamepadZoneIcon GamepadIcon {get{return _gamepadIcon;}}
		//  позиция на экране
		public virtual bool HitTest(Vector2 ScreenPos, float radius)
		{
			// With DontCheckHit, every screen position and every object counts as a hit.
			if(this.DontCheckHit) return true;
			if(hitTester == null)
			{
				return false;
			}
			return hitTester.HitTest(ScreenPos,radius);
		}
		public virtual bool HitTest(GameObject go)
		{
			if(this.DontCheckHit) return true;
			if(hitTester == null)
			{
				return false;
			}
			return hitTester.HitTest(go);
		}
		[SerializeField] protected bool _dontCheskHit;
		public bool DontCheckHit{get{return _dontCheskHit;}}
		[SerializeField] protected Camera _objectCamera;
		public Camera ObjectCamera {
			get {
				return _objectCamera;
			}
			set {
				_objectCamera = value;
			}
		}

		/// <summary>
		/// The per-object event is asked before the static one, and true from either suppresses
		/// ProcessZoneOver. With several subscribers only the last handler's return value counts.
		/// </summary>
		public void ZoneOver(bool bOver)
		{
			if (OnZoneOver != null && OnZoneOver(this, bOver))
			{
				return;
			}
			else if (OnZoneOverBroadcast != null && OnZoneOverBroadcast(this, bOver))
			{
				return;
			}
			
			ProcessZoneOver(bOver);
		}

		protected virtual void ProcessZoneOver(bool bOver)
		{
			// Leaving resets the player cursor and destroys any gamepad icon created on enter.
			if(!bOver)
			{
				PlayerCursor.ResetCursor();
				if(_gamepadIcon) Destroy(_gamepadIcon.gameObject);
			}
			else
			{
				if (_overCursor != null)
				{
					if(!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
					{
						SingletonMB<PlayerCursor>.Instance.SetCursor(_overCursor);
					}
					else if(_overCursor.GamepadIcon)
					{
						_gamepadIcon = GamepadZoneIcon.Create(_overCursor.GamepadIcon, transform,new Vector3(0,0,0));
					}
				}
			}
		}
	}
}
