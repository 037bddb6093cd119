/*
 * Enlarges an object's hit area at Awake, and logs an error if the object has no collider. Only
 * objects under a RootObject of sceneType GameLevel, whose collider's XY bounds diagonal is at
 * most 200, are changed. For those, a MeshCollider is first replaced by a BoxCollider built from
 * its world bounds. Then either a PolygonCollider2D's points are scaled by 1.5, or else a
 * BoxCollider2D's or BoxCollider's X and Y size is.
 */
using UnityEngine;

public class AutoScaleCollider : MonoBehaviour
{
	private Collider collider3D;
	private Collider2D collider2D;
	// Use this for initialization

	void Awake ()
	{

		AutoScale(this.gameObject);
	}

	void AutoScale (GameObject go)
	{
		collider3D = go.GetComponent<Collider>();
		if(collider3D == null)
		{
			collider2D = go.GetComponent<Collider2D>();
			if(collider2D == null)
			{
				string sceneName = go.transform.root.name;
				Debug.LogError("HitTest: Collider not found, object = " + go.name + ", scene = " + sceneName);
			}
		}

		// Stays -1 when the object is outside a game level or has no collider, so the size test
		// below fails.
		float colliderSize = -1;
		float maxScale = 1.5f;
		float maxColliderSize = 200;
		bool rootIsGameLevel = CheckRootIsGameLevel(go.transform);

		if(rootIsGameLevel)
		{
			if(collider3D != null)
			{
				// Vector2.Distance drops Z, so this is the XY diagonal of the world bounds: a 3 by
				// 4 box gives 5.
				colliderSize = Vector2.Distance(collider3D.bounds.min, collider3D.bounds.max);
			}
			else if(collider2D != null)
			{
				colliderSize = Vector2.Distance(collider2D.bounds.min, collider2D.bounds.max);
			}
		}

		if (rootIsGameLevel && colliderSize >= 0 && colliderSize <= maxColliderSize)
		{
			MeshCollider meshC = go.GetComponent<MeshCollider>();
			if(meshC != null)
			{
				Vector3 meshSize = meshC.bounds.size;
				Vector3 boundCenter = meshC.bounds.center;
				
				//DestroyMeshCollider
				
				DestroyImmediate(meshC);
				
				// DestroyImmediate removes the mesh collider at once rather than at frame end, so
				// the re-queries below find the new box and not the destroyed one. The world
				// bounds size becomes the box size, and the world center is converted to local
				// space.
				BoxCollider boxC = go.AddComponent<BoxCollider>();
				boxC.size = meshSize;
				boxC.center = boxC.transform.InverseTransformPoint(boundCenter);
				
				collider2D = go.GetComponent<Collider2D>();
				collider3D = go.GetComponent<Collider>();
			}

			PolygonCollider2D polC = go.GetComponent<PolygonCollider2D>();
			if(polC)
			{
				Vector2[] vects = polC.points;
				Vector3 centerOfPiv = Vector3.zero;
				Transform scalableParent = null;
				Vector3 currScale = Vector2.zero;
				// With zero world scale, InverseTransformPoint can't map the center. So the first
				// zero-scaled ancestor is set to scale one for the conversion and restored
				// afterwards. Unity's Vector3 equality is approximate.
				if(polC.transform.lossyScale == Vector3.zero)
				{
					scalableParent = FindNullParentScale(polC.transform);
					if(scalableParent != null)
					{
						currScale = scalableParent.localScale;
						scalableParent.localScale = Vector3.one;
					}
				}
				centerOfPiv = polC.transform.InverseTransformPoint(polC.bounds.center);

				if(scalableParent != null)
				{
					scalableParent.localScale = currScale;
				}
				for(int i=0;i<vects.Length; i++)
				{
					// Scales each point's offset from the center by 1.5: point (2,0) with center
					// (1,0) becomes (2.5,0).
					vects[i] = new Vector2( (vects[i].x-centerOfPiv.x)*maxScale+centerOfPiv.x ,(vects[i].y-centerOfPiv.y) * maxScale +centerOfPiv.y);
				}
				polC.points = vects;
			}
			else
			{
				#pragma warning disable
				BoxCollider2D boxC2D = go.GetComponent<BoxCollider2D>();
				if(boxC2D)
				{
					boxC2D.size = new Vector2(boxC2D.size.x * maxScale, boxC2D.size.y * maxScale);
				}
				else
				{
					BoxCollider boxC = go.GetComponent<BoxCollider>();
					if(boxC)
					{
						boxC.size = new Vector3( boxC.size.x * maxScale, boxC.size.y * maxScale, boxC.size.z);
					}
				}
#pragma warning restore
			}
		}
	}

	/// <summary>
	/// Returns the given transform, or the nearest ancestor whose local scale equals zero, or null
	/// when there is none.
	/// </summary>
	Transform FindNullParentScale(Transform parent)
	{
		Transform scalableParent = null;
		if(parent.transform.localScale == Vector3.zero)
		{
			return parent.transform;
		}else{
			if(parent.parent != null)
			{
				if(parent.parent.transform.localScale == Vector3.zero)
				{
					return parent.parent.transform;
				}else{
					scalableParent = FindNullParentScale(parent.parent.transform);
				}
			}
		}
		return scalableParent;
	}

	/// <summary>
	/// True if this transform or any ancestor has a RootObject with sceneType GameLevel. A
	/// RootObject of another type doesn't stop the upward search.
	/// </summary>
	bool CheckRootIsGameLevel(Transform parent)
	{
		bool isLevel = false;
		PRIRATIX.RootObject levelLoader = parent.GetComponent<PRIRATIX.RootObject>();
		if(levelLoader != null)
		{
			if(levelLoader.sceneType == PRIRATIX.RootObject.SceneType.GameLevel)
			{
				return true;
			}
		}
		if(parent.parent != null)
		{
			isLevel = CheckRootIsGameLevel(parent.parent);
		}
		return isLevel;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
