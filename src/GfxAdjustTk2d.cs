/*
 * On screens that are not wide, squashes the scene root vertically by ScaleFactor and shifts it by
 * dy along its own y axis, then shifts each camera under it that has no target texture by minus dy
 * times ScaleFactor. If the root holds a boZoom, nothing changes.
 */
using PRIRATIX;
using UnityEngine;


public class GfxAdjustTk2d : MonoBehaviour {
	public float ScaleFactor = 0.89583f;
	public float dy = 84f;
	
	void Start () {
		if (!gzApplication.IsWideScreen()) 
		{
			RootObject root = SceneManager.GetSceneRoot(this.transform);
			boZoom zoom = root!=null?( root.GetComponentInChildren<boZoom>()): null;
			Adjust(zoom?zoom.transform:root.transform, zoom!=null);
		}
	}

	//only for no zoom 
	void Adjust(Transform adjustTransform, bool isZoom)
	{		
		if (adjustTransform)
		{	
			if (!isZoom)
			{
				Vector3 scale2 = adjustTransform.localScale;
				scale2.y *= ScaleFactor;
				
				adjustTransform.localScale = scale2;
				adjustTransform.Translate(0,dy,0);
				
				Camera[] camerz = adjustTransform.GetComponentsInChildren<Camera>();
				foreach(Camera ca in camerz)
				{
					if (ca.targetTexture != null) continue;
					ca.transform.Translate(0,-dy*ScaleFactor,0);
				}
			}			
		}
	}
}
