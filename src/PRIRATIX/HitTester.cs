/*
 * Decides whether a screen position, or another object, falls on a GameObject's collider. The
 * constructor picks a Collider2D, or failing that a 3D Collider, and a camera, and logs errors
 * when either is missing. Both HitTest overloads route to the 2D or 3D variant. Screen positions
 * are converted through this object's camera, which is looked up again on use if it was missing.
 * Other objects are projected through their own camera first.
 */
using UnityEngine;

namespace PRIRATIX
{
	// пытается определить, попадает ли тач в данный объект
	public class HitTester
	{
		Collider collider3D;
		Collider2D collider2D;
		private Camera _camera;
		public Camera camera {get{return _camera;}}

		private GameObject MyGameObject;
		
		public HitTester(GameObject go, Camera objectCamera = null)
		{
			MyGameObject = go;
			string sceneName = go.transform.root.name;
			// A 3D collider is only looked for when no Collider2D exists, so at most one of the
			// two fields is set.
			collider2D = go.GetComponent<Collider2D>();
			if (collider2D == null)
			{
				collider3D = go.GetComponent<Collider>();
				if(collider3D == null)
				{
					Debug.LogError("HitTester: Collider not found, object = " + go.name + ", scene = " + sceneName);
				}
			}
			if(objectCamera != null)
			{
				_camera = objectCamera;
			}
			else
			{
				_camera = GestureManager.FindObjectRenderCamera(go);
				if(_camera == null)
				{
					Debug.LogError("HitTester: Camera not found, object = " + go.name + ", scene = " + sceneName);
				}
			}
		}

		public bool HitTest(Vector2 pos, float radius = 0f)
		{
			if (collider3D != null)
				return HitTest3D(pos, radius);
			else if(collider2D != null)
				return HitTest2D(pos, radius);
			// With no collider at all, nothing is ever hit.
			return false;
		}

		public bool HitTest(GameObject go)
		{
			if (collider3D != null)
				return HitTest3D(go);
			else if(collider2D != null)
				return HitTest2D(go);
			return false;
		}

		/// <summary>
		/// The radius is ignored; the ray reaches 1000 units.
		/// </summary>
		bool HitTest3D(Vector2 ScreenPos, float radius)
		{
			bool bHit = false;
			if(_camera == null)
			{
				_camera = GestureManager.FindObjectRenderCamera(MyGameObject);
			}
			if(_camera == null)
			{
				Debug.LogError("HitTest: HitTest2D: camera == null!");
			}
			else
			{
				Ray ray = _camera.ScreenPointToRay(ScreenPos);
				RaycastHit hit;
				bHit = collider3D.Raycast(ray, out hit, 1000.0f);
			}
			
			return bHit;
		}
		
		// для перемещаемых объектов
		bool HitTest3D(GameObject go)
		{
			bool bHit = false;
			
			Camera cam = GestureManager.FindObjectCamera(go);
			if(cam)
			{
				// The other object's position is projected with its own camera, then tested with
				// zero radius through this object's camera.
				bHit = HitTest3D(cam.WorldToScreenPoint(go.transform.position), 0);
			}
			
			return bHit;
		}
		
		// радиус - это смещение в сторону. Вначале проверяет в точке, потом по кругу точек, смещённых на radius по x и y
		bool HitTest2D(Vector2 ScreenPos, float radius)
		{
			bool bHit = false;
			
			if(_camera == null)
			{
				_camera = GestureManager.FindObjectRenderCamera(MyGameObject);
			}
			if(_camera == null)
			{
				Debug.LogError("HitTest: HitTest2D: camera == null!");
			}
			else
			{
				Vector2 pos = _camera.ScreenToWorldPoint(ScreenPos);
				
				bHit = collider2D.OverlapPoint(pos);
				
				// Radius is added after conversion, so it is in world units. The offsets tried, in
				// order, are (r,0), (r,r), (0,r), (-r,r), (-r,0), (-r,-r), (0,-r), (r,-r), a
				// square ring around the point.
				if(!bHit && radius > 0)
				{
					pos.x += radius;
					bHit = collider2D.OverlapPoint(pos);
					
					if(!bHit)
					{
						pos.y += radius;
						bHit = collider2D.OverlapPoint(pos);
					}
					if(!bHit)
					{
						pos.x -= radius;
						bHit = collider2D.OverlapPoint(pos);
					}
					if(!bHit)
					{
						pos.x -= radius;
						bHit = collider2D.OverlapPoint(pos);
					}
					if(!bHit)
					{
						pos.y -= radius;
						bHit = collider2D.OverlapPoint(pos);
					}
					if(!bHit)
					{
						pos.y -= radius;
						bHit = collider2D.OverlapPoint(pos);
					}
					if(!bHit)
					{
						pos.x += radius;
						bHit = collider2D.OverlapPoint(pos);
					}
					if(!bHit)
					{
						pos.x += radius;
						bHit = collider2D.OverlapPoint(pos);
					}
				}
			}

			return bHit;
		}
		
		// для перемещаемых объектов
		bool HitTest2D(GameObject go)
		{
			bool bHit = false;
			Camera cam = GestureManager.FindObjectCamera(go);
			Collider2D thisCollider = go.GetComponent<Collider2D>();
			if(_camera == null)
			{
				_camera = GestureManager.FindObjectRenderCamera(MyGameObject);
			}
			if(cam && _camera)
			{
				// Without a Collider2D on the other object, only its position is tested.
				if(!thisCollider)
				{
					bHit = HitTest2D(cam.WorldToScreenPoint(go.transform.position), 0);
				}
				else
				{
					// The other collider's bounds corners go through its camera to screen space,
					// then into this camera's world, so objects seen by different cameras can be
					// compared.
					Vector2 colliderMin = _camera.ScreenToWorldPoint(cam.WorldToScreenPoint(thisCollider.bounds.min));
					Vector2 colliderMax = _camera.ScreenToWorldPoint(cam.WorldToScreenPoint(thisCollider.bounds.max));
					
					Vector2 otherColliderMin = collider2D.bounds.min;
					Vector2 otherColliderMax = collider2D.bounds.max;
					
					// Axis-aligned box overlap with strict comparisons, so boxes that only touch
					// at an edge do not hit.
					bHit = (colliderMax.x > otherColliderMin.x
					        && colliderMin.x < otherColliderMax.x
					        && colliderMin.y < otherColliderMax.y
					        && colliderMax.y > otherColliderMin.y);
				}
			}
			return bHit;
		}
	}
}
