/*
 * Relays zoom changes from the ZoomableObject on the same object as OnZoomScreen events carrying
 * the new and previous horizontal scale. It can also fit an initial rectangle to the screen when a
 * MovableScreen on the same object reports its initialization. That handler is subscribed in Awake
 * and removed in OnDestroy. The lock flag sets the ZoomableObject's enabled state on Awake and
 * OnEnable, and disabling this component disables it too.
 */
using UnityEngine;

namespace PRIRATIX
{
	/// <summary>
	/// Экран с зумом.
	/// </summary>
	[RequireComponent(typeof(BoxCollider2D))]
	[RequireComponent(typeof(ZoomableObject))]
	public class ZoomableScreen : MonoBehaviour
	{
		public delegate void ZoomScreenHandler(ZoomableScreen screen, float currZoom, float prevZoom, Vector2 zoomPos);
		public delegate void ZoomScreenInitializedHandler(ZoomableScreen screen);
		public event ZoomScreenHandler OnZoomScreen;
		public event ZoomScreenInitializedHandler OnZoomScreenInitialized;

		[Tooltip("Прямоугольник, определяющий начальный зум. Зум рассчитывается таким образом, чтобы прямоугольник располагался на весь экран.")]
		public BoxCollider2D InitialZoomRect;

		[Tooltip("Блокировка зума экрана.")]
		public bool IsScreenZoomLocked;
	
		ZoomableObject MyZoomable;
		MovableScreen MyMovableScreen;

		/// <summary>
		/// Scale at the last zoom event, taken from localScale.x; reset on enable so the first
		/// event compares with the scale at that time.
		/// </summary>
		float prevZoom = 1;

		void Awake()
		{
			MyZoomable = gameObject.GetComponent<ZoomableObject>();
			MyZoomable.enabled = !IsScreenZoomLocked;

			prevZoom = transform.localScale.x;

			MyMovableScreen = gameObject.GetComponent<MovableScreen>();
			if (MyMovableScreen)
				MyMovableScreen.OnMoveScreenInitialized += OnMoveScreenInitialized;
		}
		void OnDestroy()
		{
			if (MyMovableScreen)
				MyMovableScreen.OnMoveScreenInitialized -= OnMoveScreenInitialized;
		}
		void OnEnable()
		{
			if (MyZoomable == null)
				MyZoomable = gameObject.GetComponent<ZoomableObject>();
			MyZoomable.enabled = !IsScreenZoomLocked;
			MyZoomable.OnZoom += OnZoom;

			prevZoom = transform.localScale.x;
		}
		void OnDisable()
		{
			MyZoomable.OnZoom -= OnZoom;
			MyZoomable.enabled = false;
		}
		void Start()
		{
			if (OnZoomScreenInitialized != null)
				OnZoomScreenInitialized(this);
		}
		void OnMoveScreenInitialized (MovableScreen screen)
		{
			if (InitialZoomRect)
			{
				int scrW = 1280;
				int scrH = 720;
				float wScr2Rect = scrW / InitialZoomRect.bounds.size.x;
				float hScr2Rect = scrH / InitialZoomRect.bounds.size.y;
				// The smaller ratio makes the whole rectangle fit. A 640x480 rectangle gives
				// ratios of 2 and 1.5, so zoom is 1.5; centered at (300, 200), the offsets are 340
				// and 160 and the zoom center is (980, 520). The object is then shifted by those
				// offsets.
				float zoom = (wScr2Rect < hScr2Rect ? wScr2Rect : hScr2Rect);
				Vector2 rectPos = InitialZoomRect.bounds.center;
				float offsetX = scrW / 2 - rectPos.x;
				float offsetY = scrH / 2 - rectPos.y;
				Vector3 scale = new Vector3(zoom, zoom, 1);
				Vector2 zoomCenter = new Vector2(scrW / 2 + offsetX, scrH / 2 + offsetY);
				MyZoomable.SetZoom(scale, zoomCenter);
				MyZoomable.transform.position += new Vector3(offsetX, offsetY, 0);
				if (MyMovableScreen)
					MyMovableScreen.CheckBounds();
			}
		}

		void OnZoom(ZoomableObject obj, Vector2 zoomPosition)
		{
			float zoom = transform.localScale.x;
			if (OnZoomScreen != null)
				OnZoomScreen(this, zoom, prevZoom, zoomPosition);
			prevZoom = zoom;
		}

	}
}
