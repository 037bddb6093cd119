/*
 * One rotation puzzle piece driven by its RotateObject. While the piece turns, a movement effect
 * plays. When all three local Euler angles fall within Precision of TargetRotation, a placed
 * effect plays instead. Completion is rechecked after each rotation and random shuffle, and
 * without AllowRotateAlways a completed item deactivates itself. Each rotation end is raised first
 * on the instance event and then on a static broadcast.
 */
using System;
using UnityEngine;
using PRIRATIX;

namespace Minigames
{
	/// <summary>
	/// описывает одну часть паззла, которую нужно повернуть в определённый угол
	/// </summary>
	[RequireComponent( typeof(RotateObject) )]
	public class mgRotationItem : MonoBehaviour
	{
		[Tooltip("Префаб эффекта при вращении итема")]
		public gzEffect	ItemMoveEffect;
		/// <summary>
		/// The single live movement effect instance, destroyed when rotation begins again or ends.
		/// </summary>
		private gzEffect ItemMoveEffectCreated;
		[Tooltip("Префаб эффекта при установке правильного положения итема")]
		public gzEffect	ItemPlacedEffect;

		private mgRotationItemPlace _place;
		private bool _IsCompleted = false;

		[Tooltip("Целевой (правильный) угол, на который нужно повернуть итем. Значения должны быть в пределах от 0 до 360!")]
		public Vector3	TargetRotation = new Vector3(0f, 0f, 0f);
		[Tooltip("Точность установки правильного угла.")]
		public float	Precision = 1f;

		[Tooltip("Установить случайный угол поворота при 1-м старте")]
		public bool RandomRotation = true;

		[Tooltip("Если стоит отметка - резрешено вращение всегда, иначе - вращать можно только до установки правильного положения")]
		public bool AllowRotateAlways = true;

		private bool _IsActive = true;
		
		public event ActivateHandler OnItemActivate;
		public event RotateEndHandler OnRotateEnd;
		public static event RotateEndHandler2 OnRotateEndBroadcast;
		
		#region Properties
		public mgRotationItemPlace Place 
		{
			get
			{
				return _place;
			}
			// The assigned place must be non-null, since the setter writes its back reference.
			set
			{
				_place = value;
				_place.Item = this;
			}
		}

		public bool IsCompleted 
		{
			get
			{
				return _IsCompleted;
			}
		}

		public bool IsActive
		{
			get
			{
				return _IsActive;
			}
			// Disabling this component also runs OnDisable, which unhooks the RotateObject events,
			// so an inactive item ignores rotation begin and end.
			set
			{
				_IsActive = value;
				RotateObject rotate = GetComponent<RotateObject>();
				rotate.enabled = _IsActive;
				enabled = _IsActive;
				if (OnItemActivate != null)
					OnItemActivate(_IsActive);
			}
		}

		#endregion
		
		#region MonoMethods
		void OnEnable()
		{
			RotateObject rotate = GetComponent<RotateObject>();
			rotate.OnRotateBegin += OnItemRotateBegin;
			rotate.OnRotateEnd += OnItemRotateEnd;
		}

		void OnDisable()
		{
			RotateObject rotate = GetComponent<RotateObject>();
			rotate.OnRotateBegin -= OnItemRotateBegin;
			rotate.OnRotateEnd -= OnItemRotateEnd;
		}
		#endregion
		
		#region Methods
		public void SetPlace(mgRotationItemPlace place)
		{
			Place = place;
		}
		
		public void RotateByDirection(int direction)
		{
			var rotate = GetComponent<RotateObject>();
			// Rotation is ignored while the RotateObject is disabled, that is, while the item is
			// inactive.
			if (rotate.enabled)
			{
				rotate.RotateByDirection(direction);
			}
		}

		/// <summary>
		/// Adds a random whole number of steps on each axis with positive RotationSpeed. With step
		/// 90, Range(0, 4) yields 0 to 3, giving offsets of 0, 90, 180 or 270. It starts from the
		/// world rotation, while CheckCompleted compares local angles.
		/// </summary>
		public void RandomRotate()
		{
			var rotate = GetComponent<RotateObject>();
			var startEuler = transform.rotation.eulerAngles;
			var startX = startEuler.x;
			var startY = startEuler.y;
			var startZ = startEuler.z;
			if (rotate.RotationSpeed.x > 0)
			{
				var step = 360/(int)rotate.RotationStep.x;
				startX += (UnityEngine.Random.Range(0, step)*rotate.RotationStep.x);
			}
			if (rotate.RotationSpeed.y > 0)
			{
				var step = 360/(int)rotate.RotationStep.y;
				startY += (UnityEngine.Random.Range(0, step)*rotate.RotationStep.y);
			}
			if (rotate.RotationSpeed.z > 0)
			{
				var step = 360/(int)rotate.RotationStep.z;
				startZ += (UnityEngine.Random.Range(0, step)*rotate.RotationStep.z);
			}
			transform.rotation = Quaternion.Euler(startX, startY, startZ);
			CheckCompleted();
		}

		/// <summary>
		/// An inactive GameObject never counts as completed. DeltaAngle handles wraparound: target
		/// 0 against 359.5 gives 0.5, which is within Precision 1. Because the comparison is
		/// strict, Precision 0 never completes.
		/// </summary>
		public virtual bool CheckCompleted()
		{
			if (!gameObject.activeSelf)
				_IsCompleted = false;
			else
				_IsCompleted = (Mathf.Abs(Mathf.DeltaAngle(TargetRotation.x, transform.localRotation.eulerAngles.x)) < Precision && Mathf.Abs(Mathf.DeltaAngle(TargetRotation.y, transform.localRotation.eulerAngles.y)) < Precision && Mathf.Abs(Mathf.DeltaAngle(TargetRotation.z, transform.localRotation.eulerAngles.z)) < Precision);

			// Locking happens inside the check itself, so every caller, including the controller,
			// relocks completed items.
			if (_IsCompleted && !AllowRotateAlways)
			{
				IsActive = false;
			}

			return _IsCompleted;
		}

		public gzEffect ShowEffect(gzEffect EffectPrefub)
		{
			if (EffectPrefub != null)
				return gzEffect.InstantiateEffect(EffectPrefub, transform, true, true);
			else
				return null;
		}

		public void OnItemRotateBegin(RotateObject item)
		{
			// Destroys any previous movement effect so that at most one exists.
			if(ItemMoveEffectCreated != null)
				GameObject.Destroy(ItemMoveEffectCreated.gameObject);

			ItemMoveEffectCreated = ShowEffect(ItemMoveEffect);
		}

		public void OnItemRotateEnd(RotateObject item)
		{
			if(ItemMoveEffectCreated != null)
				GameObject.Destroy(ItemMoveEffectCreated.gameObject);

			// The placed effect instance is not kept and is not destroyed here.
			if (CheckCompleted())
				ShowEffect(ItemPlacedEffect);
			
			if (OnRotateEnd != null)
				OnRotateEnd(this);
			if (OnRotateEndBroadcast != null)
				OnRotateEndBroadcast(this);
		}

		#endregion
		public delegate void ActivateHandler(bool isActive);
		public delegate void RotateEndHandler(mgRotationItem item);
		public delegate void RotateEndHandler2(mgRotationItem item);
	}
}
