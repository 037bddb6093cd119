/*
 * After one of the listed draggable items is dropped, moves the other items it overlaps out of the
 * way and animates them there with DOTween. OnEnable caches one collider per item at the same
 * index, plus the world position of the screen's top-right corner. CheckIntersect first pushes
 * each overlapped item beside the dropped one, clamped inside the margins. Items that cannot be
 * pushed, or that now overlap others, go to FineNewPos, which searches outward for a free spot.
 * Positions are written during the search so later overlap tests see them, and OnDragEnd rewinds
 * each object before tweening.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PuzzleItemDisplace : MonoBehaviour 
{
	public PRIRATIX.DragableObject[] dragItem;
	/// <summary>
	/// Extra bottom margin; the usable area is x from screenSizeOffset.x to screenPoint.x -
	/// screenSizeOffset.x, and y from yOffset + screenSizeOffset.y to screenPoint.y -
	/// screenSizeOffset.y.
	/// </summary>
	public float yOffset = 100.0f;
	public Vector2 screenSizeOffset;

	private Collider2D[] colliderItem;
	private struct MoveToPosition
	{
		public GameObject	obj;
		public Vector2		moveTo;
		public Vector2		moveFrom;
		public MoveToPosition(GameObject _obj, Vector2 _to, Vector2 _from) { obj = _obj; moveFrom = _from; moveTo = _to; }
	}

	private Vector2 screenPoint;

	void OnEnable()
	{
		screenPoint = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
		int index = 0;
		colliderItem = new Collider2D[dragItem.Length];
		foreach (var drag in dragItem)
		{
			drag.OnDragEnd += OnDragEnd;
			colliderItem[index] = drag.gameObject.GetComponent<Collider2D>();
			index++;
		}
	}

	void OnDisable()
	{
		foreach (var drag in dragItem)
			drag.OnDragEnd -= OnDragEnd;
	}

	List<Collider2D> GetAllOverlaps(Collider2D itemCollider)
	{
		var result = new List<Collider2D>();
		foreach (var other in colliderItem)
		{
			if (other == null || other == itemCollider)
				continue;

			if (itemCollider.bounds.Intersects(other.bounds))
			{
				result.Add(other);
			}
		}

		return result;
	}

	bool CheckOverlaps(Bounds itemBounds)
	{
		foreach (var other in colliderItem)
		{
			if (other == null)
				continue;

			if (other.bounds.Intersects(itemBounds))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Relies on colliderItem matching dragItem index for index.
	/// </summary>
	PRIRATIX.DragableObject GetDragByCollider(Collider2D collider)
	{
		int index = 0;
		foreach (var other in colliderItem)
		{
			if (other == collider && other != null)
			{
				return dragItem[index];
			}
			index++;
		}

		return null;
	}

	List<MoveToPosition> CheckIntersect(Collider2D collider)
	{
		var result = new List<MoveToPosition>();

		var ignoreCollider = new List<Collider2D> ();

		var overlaps = GetAllOverlaps(collider);
		foreach (var other in overlaps)
		{
			if (!other.isActiveAndEnabled)
				continue;
			
			var pzzlePiece = other.GetComponent<Minigames.PuzzlePiece>();
			if (pzzlePiece)
			{
				// Overlapping a placed piece marks the dropped item to return once and stops
				// checking further overlaps; items already queued are still repositioned.
				if (pzzlePiece.isPlaced)
				{
					// если основной элемент перескакивает через установленный - просто вернуть обратно
					var itemDrag = GetDragByCollider(collider);
					itemDrag.ReturnBackOnce = true;
					break;
				}
			}

			var vectorOtherItemToBase = new Vector2 (other.bounds.center.x - collider.bounds.center.x,other.bounds.center.y - collider.bounds.center.y);
			// Coincident centres or zero sizes give no push direction, so such items go to the
			// spot search.
			if (vectorOtherItemToBase.magnitude == 0 || 
				collider.bounds.size.x==0 || 
				collider.bounds.size.y==0 ||
				other.bounds.extents.x == 0 || other.bounds.extents.y == 0)
			{
				ignoreCollider.Add(other);
				continue;
			}

			var divide = new Vector2 (vectorOtherItemToBase.x / collider.bounds.extents.x,vectorOtherItemToBase.y / collider.bounds.extents.y);

			// Per axis this is the dropped item's extent with the sign of the offset, so finalPos
			// sets the other item corner to corner with it. Example: dropped centre (0,0), extents
			// (1,1), other centre (2,-1), extents (0.5,0.5) give scaledVector (1,-1) and finalPos
			// (1.5,-1.5).
			var scaledVector = new Vector2 (divide.x == 0 ? 0 : vectorOtherItemToBase.x / Mathf.Abs(divide.x), divide.y == 0 ? 0 : vectorOtherItemToBase.y / Mathf.Abs(divide.y) );

			Vector2 extOtherColl = other.bounds.extents;
			if (vectorOtherItemToBase.x < 0)
			{
				extOtherColl.x = -extOtherColl.x;
			}
			if (vectorOtherItemToBase.y < 0)
			{
				extOtherColl.y = -extOtherColl.y;
			}
					
			var finalPos = new Vector2 (collider.bounds.center.x + scaledVector.x + extOtherColl.x , collider.bounds.center.y + scaledVector.y + extOtherColl.y );

			// проверка сразу с трех сторон
			if ( (finalPos.x - other.bounds.extents.x < screenSizeOffset.x && finalPos.y + other.bounds.extents.y > screenPoint.y - screenSizeOffset.y) ||
				(finalPos.x - other.bounds.extents.x < screenSizeOffset.x && finalPos.y - other.bounds.extents.y < yOffset + screenSizeOffset.y) ||
				(finalPos.x + other.bounds.extents.x > screenPoint.x - screenSizeOffset.x && finalPos.y + other.bounds.extents.y > screenPoint.y - screenSizeOffset.y) ||
				(finalPos.x + other.bounds.extents.x > screenPoint.x - screenSizeOffset.x && finalPos.y - other.bounds.extents.y < yOffset + screenSizeOffset.y) )
			{
				ignoreCollider.Add(other);
				continue;
			}

			if (finalPos.x - other.bounds.extents.x < screenSizeOffset.x)
			{
				finalPos.x = other.bounds.extents.x + screenSizeOffset.x;
			}

			if (finalPos.y - other.bounds.extents.y < yOffset + screenSizeOffset.y)
			{
				finalPos.y = other.bounds.extents.y + yOffset + screenSizeOffset.y;
			}

			if (finalPos.x + other.bounds.extents.x > screenPoint.x - screenSizeOffset.x)
			{
				finalPos.x = screenPoint.x - screenSizeOffset.x - other.bounds.extents.x;
			}

			if (finalPos.y + other.bounds.extents.y > screenPoint.y - screenSizeOffset.y)
			{
				finalPos.y = screenPoint.y - screenSizeOffset.y - other.bounds.extents.y;
			}

			// The move is applied now so the next overlap test sees it. If the item lands on a
			// placed piece it is searched again; otherwise everything it now overlaps is queued.
			result.Add(new MoveToPosition(other.gameObject, finalPos, (Vector2)other.gameObject.transform.position));
			other.gameObject.transform.position = (Vector3)finalPos;
			var newPos = GetAllOverlaps(other);
			bool bPuzzleIntersect = false;
			foreach (var other2 in newPos)
			{
				pzzlePiece = other2.GetComponent<Minigames.PuzzlePiece>();
				if (pzzlePiece)
				{
					if (pzzlePiece.isPlaced)
					{
						// если этот элемент перескакивает через установленный кусочек - не искать новое положение, а просто шукать позицию
						// возможно там больше не будет пересечений
						ignoreCollider.Add(other);
						bPuzzleIntersect = true;
						break;
					}
				}
			}
			if (!bPuzzleIntersect)
			{
				ignoreCollider.AddRange(newPos);
			}
		}

		result.AddRange(FineNewPos(ignoreCollider, collider));
		return result;
	}

	List<MoveToPosition> FineNewPos(List<Collider2D> colliders, Collider2D baseCollider)
	{
		var result = new List<MoveToPosition>();
		foreach (var other in colliders)
		{
			if (!other.isActiveAndEnabled)
				continue;
			
			var pzzlePiece = other.GetComponent<Minigames.PuzzlePiece>();
			if (pzzlePiece && pzzlePiece.isPlaced)
				continue;

			if (other == baseCollider)
				continue;
			
			// A zero-sized collider ends the whole search, so later queued items are not moved.
			if (other.bounds.size.x == 0 || other.bounds.size.y == 0)
				return result;

			// Rings grow by a quarter step up to four times the larger screen-to-size ratio.
			// Example: screenPoint (10,6) and size (2,1) give max(5,6) = 6, so step runs from 1 to
			// 23.75.
			var maxStepCount = Mathf.Max(screenPoint.x / other.bounds.size.x, screenPoint.y / other.bounds.size.y);
			bool bFound = false;
			for (float step = 1.0f; step < maxStepCount * 4.0f; step +=0.25f)
			{
				// Each ring is sampled 360 times, offsetting the centre by step times the cosine
				// and sine of angle, scaled by half the size on each axis. The first candidate
				// inside the margins that overlaps no tracked collider is taken.
				for (float angle = 0; angle < 360.0f; angle+=1)
				{
					
					var mul_x= step * Mathf.Cos(angle);
					var mul_y = step * Mathf.Sin(angle);

					var pos_x = other.bounds.center.x + mul_x * other.bounds.size.x / 2.0f;
					var pos_y = other.bounds.center.y + mul_y * other.bounds.size.y / 2.0f;
						
					var newBounds = other.bounds;
					newBounds.center = new Vector2(pos_x,pos_y);

					if (newBounds.center.x - newBounds.extents.x <= screenSizeOffset.x ||
						newBounds.center.y - newBounds.extents.y <= yOffset + screenSizeOffset.y ||
						newBounds.center.x + newBounds.extents.x >= screenPoint.x - screenSizeOffset.x ||
						newBounds.center.y + newBounds.extents.y >= screenPoint.y - screenSizeOffset.y ||
						newBounds.center.x - newBounds.extents.x <= screenSizeOffset.x ||
						newBounds.center.y + newBounds.extents.y >= screenPoint.y - screenSizeOffset.y ||
						newBounds.center.x + newBounds.extents.x >= screenPoint.x - screenSizeOffset.x ||
						newBounds.center.y - newBounds.extents.y <= yOffset + screenSizeOffset.y )
						continue;
						
					if (CheckOverlaps(newBounds))
						continue;

					result.Add(new MoveToPosition(other.gameObject, newBounds.center, (Vector2)other.gameObject.transform.position));
					other.gameObject.transform.position = newBounds.center;
					bFound = true;
					break;
				}
				if (bFound)
					break;
			}

			if (!bFound)
				Debug.LogError(bFound);
		}

		return result;
	}

	void OnDragEnd(PRIRATIX.DragableObject drag)
	{
		var collider = drag.gameObject.GetComponent<Collider2D>();
		if (collider == null)
		    return;
		
		var result = CheckIntersect (collider);
		foreach (var pos in result)
		{
			if (pos.moveFrom == pos.moveTo)
				continue;

			float duration = 2.0f;
			// Rewinds the object from where CheckIntersect left it, and DOKill stops any tween
			// still running on it.
			pos.obj.transform.position = pos.moveFrom;
			pos.obj.transform.DOKill();
			// Duration scales with travel relative to screen width, with a 0.3 second floor.
			// Example: with screenPoint.x 10, a distance of 3 gives 0.6, and a distance of 1 gives
			// 0.2, raised to 0.3.
			duration *= Vector2.Distance (pos.moveFrom, pos.moveTo) / screenPoint.x;

			if (duration < 0.3f)
				duration = 0.3f;

			pos.obj.transform.DOMove (pos.moveTo, duration);
		}
	}

}
