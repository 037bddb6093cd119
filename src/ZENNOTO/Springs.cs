/*
 * Stretches one spring from SpringsList across the vertical gap between Item and Edge, redrawing
 * it on every SpringItem slider move and on the item's own move end.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZENNOTO
{
	public class Springs : MonoBehaviour
	{
		#region Sorings, Item and TopEdge
		public Transform Item;
		public Transform Edge;
		public List<Spring> SpringsList = new List<Spring>();
		#endregion

		#region MonoBehaviour functions
		void OnEnable()
		{
			Minigames.PuzzleSlider slider = Item.GetComponent<Minigames.PuzzleSlider>();
			if (slider)
			{
				SpringItem.OnMoveSlider += OnSliderMove;
				slider.OnMoveEnd += OnSliderMove;
			}
		}

		void OnDisable()
		{
			Minigames.PuzzleSlider slider = Item.GetComponent<Minigames.PuzzleSlider>();
			if (slider)
			{
				SpringItem.OnMoveSlider -= OnSliderMove; ;
				slider.OnMoveEnd -= OnSliderMove;
			}
		}

		void Start()
		{
			UpdateSprings();
		}
		#endregion

		#region Events
		void OnSliderMove(Minigames.PuzzleSlider item)
		{
			UpdateSprings();
		}
		#endregion

		#region Updating
		void UpdateSprings()
		{
			float diff = (Item.position.y - Edge.position.y);
			float currenDiff = (diff < 0.0f) ? -diff : diff;
			Spring nearSpring = null;
			float nearDiff = 0.0f;
			foreach (var item in SpringsList)
			{
				// Each spring is turned on and unstretched before its bounds are read, then off again,
				// so the pick and the scale below follow the gap alone.
				item.gameObject.SetActive(true);
				item.transform.localScale = Vector3.one;
				float sizeDiff = currenDiff - item.Collider.bounds.size.y;
				if (sizeDiff < 0.0f)
					sizeDiff = 0.0f;
				// The smallest shortfall wins, earlier springs keeping ties: for a gap of 4 and
				// heights 2 and 3 the shortfalls are 2 and 1, so the height-3 spring is picked.
				if (nearSpring == null || (nearDiff > sizeDiff))
				{
					nearSpring = item;
					nearDiff = sizeDiff;
				}
				item.gameObject.SetActive(false);
			}
			if (nearSpring)
			{
				nearSpring.gameObject.SetActive(true);
				float scale = diff / nearSpring.Collider.bounds.size.y;
				Vector3 pos = nearSpring.transform.position;
				// Centring and scaling by gap over height: item at 5 and edge at 1 put the
				// height-3 spring's centre at 3 with a vertical scale of 4/3.
				pos.y = Item.position.y - diff / 2.0f;
				nearSpring.transform.position = pos;
				nearSpring.transform.localScale = new Vector3(1.0f, scale, 1.0f);
			}
		}
		#endregion

	}
}
