/*
 * Makes a puzzle slider drag its neighbouring sliders along vertically. A drag start arms the
 * link; each move then shifts every slider in NearSliders by the same vertical step, snaps it onto
 * its own path and reports it through the static OnMoveSlider event, and the move end aligns the
 * neighbours to their grid and disarms the link.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;

namespace ZENNOTO
{
	[RequireComponent(typeof(Minigames.PuzzleSlider))]
	[RequireComponent(typeof(DragableObject))]
	public class SpringItem : MonoBehaviour
	{
		#region Public delegates
		public delegate void OnItemHandler(Minigames.PuzzleSlider slider);
		#endregion

		#region NearSliders, OnMoveSlider event
		public List<Minigames.PuzzleSlider> NearSliders = new List<Minigames.PuzzleSlider>();
		public static event OnItemHandler OnMoveSlider;
		#endregion

		#region Private members
		Minigames.PuzzleSlider MySlider;
		DragableObject MyDragable;
		float prevPositionY;
		bool DragStarted;
		#endregion

		#region MonoBehaviour functions
		/// <summary>
		/// Components are fetched here rather than in Start because OnEnable runs first and needs
		/// them to subscribe.
		/// </summary>
		void OnEnable()
		{
			if (!MySlider)
				MySlider = GetComponent<Minigames.PuzzleSlider>();
			if (!MyDragable)
				MyDragable = GetComponent<DragableObject>();
			
			MySlider.OnMoveBegin += OnMoveBegin;
			MySlider.OnMove += OnMove;
			MySlider.OnMoveEnd += OnMoveEnd;
			MyDragable.OnDragStart += OnDragStart;
		}

		void OnDisable()
		{
			MySlider.OnMoveBegin -= OnMoveBegin;
			MySlider.OnMove -= OnMove;
			MySlider.OnMoveEnd -= OnMoveEnd;
			MyDragable.OnDragStart -= OnDragStart;
		}

		void Start()
		{
		}
		#endregion

		#region Events
		void OnDragStart(DragableObject obj)
		{
			DragStarted = true;
		}

		void OnMoveBegin(Minigames.PuzzleSlider item)
		{
			prevPositionY = MySlider.transform.position.y;
		}

		void OnMove(Minigames.PuzzleSlider item)
		{
			if (OnMoveSlider != null)
				OnMoveSlider(MySlider);

			// Only moves that follow a drag start carry the neighbours; other moves just raise the
			// event.
			if (DragStarted)
			{

				// Positive deltaY means this slider moved up; neighbours translate the same
				// amount, then snap onto their own path.
				float deltaY = MySlider.transform.position.y - prevPositionY;
				foreach (var slider in NearSliders)
				{
					slider.transform.Translate(0.0f, deltaY, 0.0f);
					float nearClosePos = Minigames.PuzzleSlider.GetNearestPositionOnPath(item.transform, slider.Path, slider.transform.position);
					slider.SetCurrentPosition(nearClosePos);
					if (OnMoveSlider != null)
						OnMoveSlider(slider);
				}
				
				// Updating the baseline makes each step incremental: from 1.0 to 1.3 neighbours
				// move 0.3, and a next move to 1.5 moves them only 0.2 more.
				prevPositionY = MySlider.transform.position.y;
			}
		}

		void OnMoveEnd(Minigames.PuzzleSlider item)
		{
			if (DragStarted)
			{
				foreach (var slider in NearSliders)
				{
					slider.AlignObjectToGrid();
				}

			}
			DragStarted = false;
		}
		#endregion
	}
}
