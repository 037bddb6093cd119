/*
 * At Awake, stretches local Y when the render camera (the assigned one, or else one found in
 * parents) is taller than 16:9. The factor is height/width over 720/1280, and keepAspect divides
 * by it instead. A 1280x1024 view gives 0.8/0.5625 ≈ 1.42.
 */
using UnityEngine;

public class GfxAdjustNGUI_Camera : MonoBehaviour {

	public Camera RenderCamera;
	public bool keepAspect = false;

	void Awake()
	{
		if(!RenderCamera)
		{
			RenderCamera = GetComponentInParent<Camera>();
		}
		if(RenderCamera)
		{
			float renderAspect = (float)RenderCamera.pixelHeight/(float)RenderCamera.pixelWidth;
			float languageAspect = 720f / 1280f;
			if (renderAspect > languageAspect)
			{
				float renderScale = renderAspect / languageAspect;

				Vector3 languageScale = transform.localScale;
				if (keepAspect)
					languageScale.y /= renderScale;
				else
					languageScale.y *= renderScale;
				transform.localScale = languageScale;
			}
		}

	}
}
