using UnityEngine;

namespace Minigames {
	[RequireComponent(typeof(PRIRATIX.DragableObject))]
	public class PuzzlePiece : MovingObject
	{

		/// Стартовая позиция (правильная позиция сохраняется в функции Start, после черго объект переносится в StartPosition)
		[Tooltip("Стартовая позиция (правильная позиция сохраняется в функции Start, после черго объект переносится в StartPosition)")]
		public Transform           StartPosition; 

		/// True, если кусок установлен в праильную позицию
		[Tooltip("True, если кусок установлен в праильную позицию")]
		public bool                isPlaced;      
		/// Эффект установки объекта
		[Tooltip("Эффект установки объекта")]
		public PRIRATIX.gzEffect          PiecePlacedEffect;
		/// Правильная позиция куска 
		protected Vector3             RightPosition; 

		/// Необходимо ли устанавливать сортировку куску при правильной установке
		[Tooltip("Необходимо ли устанавливать сортировку куску при правильной установке")]
		public bool                	needSorting;
		/// сортировка при установке на правильное место
		[Tooltip("сортировка при установке на правильное место")]
		public int				   	sorting;

		protected PuzzleController	controller;
		[Tooltip("Точность установки. Если -1 - значение берется из PuzzleController")]
		public int 					PositionPrecision = -1;

		/// <summary>
		/// Событие, запускаемае при правильной установке объекта (Подписка на него происходит в PuzzleController)
		/// </summary>
		public event PuzzlePiecePlacedHandler OnPuzzlePiecePlaced;
		public delegate void PuzzlePiecePlacedHandler( PuzzlePiece piece );

		/// <summary>
		/// Awake this instance.
		/// </summary>
		new protected void Awake()
		{
			// base.Awake runs twice, before and after the position is changed.
			base.Awake();
			if (!isPlaced)
				isPlaced = PRIRATIX.Profile.LoadLocalVar<bool>(this.name + "_isPlaced", SceneName);

			// The position the piece is authored at in the scene is treated as the correct
			// spot; with a StartPosition, the piece then starts from there.
			RightPosition = transform.localPosition;
			if (StartPosition != null)
			{
				StartPosition.gameObject.SetActive(false); // if StartPosition was placed
				if (!isPlaced) // so if it still obj not placed
					transform.localPosition = StartPosition.localPosition;
			} 
			base.Awake();
			if (isPlaced)
			{
				transform.localPosition = RightPosition;
				if (needSorting)
					rend.sortingOrder = sorting;
			}

			OnObjectBeforeMove += PuzzlePiece_OnObjectBeforeMove;
		}

		bool PuzzlePiece_OnObjectBeforeMove (MovingObject piece)
		{
			// The snap distance is compared in local units. It stays -1 until Start, so a snap
			// before Start never happens.
			if ((RightPosition-transform.localPosition).magnitude < PositionPrecision) 
			{
				transform.localPosition = RightPosition;
				PlacedToRightPosition();
				// Clearing ObjectMovedEffect means a snapped piece shows only PiecePlacedEffect.
				ObjectMovedEffect = null;
				PRIRATIX.DragableObject drag = piece.GetComponent<PRIRATIX.DragableObject>();
				if (drag)
				{
					// Clears any return flag set during displacement so that the snapped piece
					// stays put.
					drag.ReturnBackOnce = false;
				}
				return true;
			}
			return false;
		}
		protected void Start()
		{
			base.Start();
			var drag = GetComponent<PRIRATIX.DragableObject>();
			drag.enabled = !isPlaced;
			if (transform.parent != null)
			{
				controller = GetComponentInParent<PuzzleController>();
			}
			if (controller != null)
			{
				if (PositionPrecision <= 0)
					PositionPrecision = controller.PositionPrecision;
			} else 
			{
				Debug.LogError("PuzzlePiece need to have PuzzleController component in one of his parents");
			}
		}
		/// <summary>
		/// уставновка куска в правильную место
		/// </summary>
		void PlacedToRightPosition()
		{
			isPlaced = true;
			var drag = GetComponent<PRIRATIX.DragableObject>();
			drag.enabled = false;
			if (needSorting)
				rend.sortingOrder = sorting;
			// The key is the object name plus the scene, so piece names must be unique within a
			// scene.
			PRIRATIX.Profile.SaveLocalVar<bool>(this.name + "_isPlaced", true, SceneName);
			if (OnPuzzlePiecePlaced != null)
				OnPuzzlePiecePlaced (this);
			else 
			{
				Debug.LogError("Puzzle Controller are not subscribed");
			}

			ShowEffect(PiecePlacedEffect);
		}


		/// <summary>
		/// Showing the effect
		/// </summary>
		/// <param name="EffectPrefub">Effect prefub.</param>
		public void ShowEffect(PRIRATIX.gzEffect EffectPrefub)
		{
			if (EffectPrefub != null)
			{
				PRIRATIX.gzEffect.InstantiateEffect(EffectPrefub, this.transform, true, true); 
			}
		}

		public override void SetActive (bool p)
		{
			this.enabled = p;
			var drag = GetComponent<PRIRATIX.DragableObject>();
			// A placed piece can never be dragged again, even when it is activated.
			drag.enabled = p && (!isPlaced);
		}
	}

}
