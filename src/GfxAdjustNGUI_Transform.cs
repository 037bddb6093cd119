/*
 * On screens that gzApplication.IsWideScreen rejects, Start multiplies local Y scale by
 * ScaleFactor and adds dx to local Y position, once. Wide screens are left unchanged.
 */
using UnityEngine;
using PRIRATIX;

public class GfxAdjustNGUI_Transform : MonoBehaviour {

	[Tooltip("Смещение туториала по высоте для узких мониторов.")]
	public float dx = 0;
	[Tooltip("Доп. скейл туториала по высоте для узких мониторов.")]
	public float ScaleFactor = 1.125f;

	void Start () {
		if (!gzApplication.IsWideScreen()){
			Vector3 languageScale= transform.localScale;
			languageScale.y *= ScaleFactor;
			transform.localScale = languageScale;

			Vector3 languageDY = transform.localPosition;
			languageDY.y += dx;
			transform.localPosition = languageDY;

		}
		
	}
}
