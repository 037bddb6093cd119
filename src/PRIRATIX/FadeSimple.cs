/*
 * Contains two full-screen darkening overlays. FadeSimple raises alpha by vel per second up to
 * alphaMax and draws it as a black IMGUI rectangle or on a tk2dSprite. It fires OnFadeEnd(true) at
 * the peak. After SetFade(false) or auto fade it lowers alpha to zero, fires OnFadeEnd(false) and
 * destroys rootObject or itself. Fader, made by Create, fades a black rectangle between 0 and 1 by
 * fadeSpeed per second and locks gameplay until a clearing fade ends and it destroys itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Заграняет экран.
/// </summary>
public class FadeSimple : MonoBehaviour
{
	public delegate void FadeEnd(bool isFadeIn);
	public event FadeEnd OnFadeEnd;
	/// <summary>
	/// Объет или его родитель, котоырй нужно будет удалить по завершении эффекта.
	/// </summary>
	/// <remarks>
	/// Если необходимо, чтобы удалялся exactly объект, к которому прикреплен этот скрипт, его трогать не нужно.
	/// </remarks>
	public GameObject rootObject = null;

	/// <summary>
	/// Максимальная непрозрачность
	/// </summary>
	public float alphaMax = 0.7f;
	
	/// <summary>
	/// Скорость эффекта
	/// </summary>
	public float vel = 0.25f;

	public bool GamePause = true;

	private bool StartFadeOut = false;


	private bool mIsGUIdraw = true;
	
	/// <summary>
	/// Настоящая непрозрачность
	/// </summary>
	private Color mColor = new Color(1f, 1f, 1f, 0f);
	private bool isFadeIn = true;
	private tk2dSprite mSprite = null;
	public void SetAutoFade(bool b) {
		mAutoFade = b;
	}
	private GameObject mRootParent = null;
	private bool mBlockOnEnd = false;
	private bool mHandlerWait = false;
	public bool IsHandlerWait() {
		return mHandlerWait;
	}
	public void SetBlockOnEnd(bool block) {
		mBlockOnEnd = block;
	}
	private bool mAutoFade = false;

	public bool GetIsFadeInEnded() {
		// True once fading in has reached the peak; with alphaMax 0.7 and vel 0.25 that takes 2.8
		// seconds from zero.
		if (isFadeIn && mColor.a >= alphaMax) {
			return true;
		}
		return false;
	}
	
	public void SetFade(bool fadeIn) {
		// Asking to fade out before any alpha has built up destroys the object at once, with no
		// OnFadeEnd call.
		if (fadeIn == false && mColor.a == 0f) {
			if (rootObject) {
				Destroy (rootObject);
			} else {
				Destroy (gameObject);
			}

		} else {
			isFadeIn = fadeIn;
		}
	}

	void Awake () {
		mColor = new Color (1f, 1f, 1f, 0f);
		mSprite = GetComponent<tk2dSprite> ();
		if (mSprite) {
			mSprite.color = mColor;
		}
	}

	/// <summary>
	/// With IMGUI drawing on, removes the tk2d sprite with its renderer and filter. If a tk2dCamera
	/// is found on this object or a parent, it also removes that camera along with the GUILayer,
	/// FlareLayer and Camera found the same way, so only OnGUI draws the overlay.
	/// </summary>
	public void SetGUIDraw(bool isGui) {
		mIsGUIdraw = isGui;
		if (mIsGUIdraw) { 
			var spr = gameObject.GetComponent <tk2dSprite>();
			if (spr) {
				DestroyImmediate (spr); // удаление 2D компонетов сделано для корректоной работы эффекта с собой вместе
				var mrend = gameObject.GetComponent <MeshRenderer>();
				if (mrend) {
					DestroyImmediate (mrend);
					var mfilt = gameObject.GetComponent <MeshFilter>();
					if (mfilt) {
						DestroyImmediate (mfilt);
					}
				}
			}

			var cam = gameObject.GetComponentInParent <tk2dCamera>();
			if (cam) {
				var guilayer = gameObject.GetComponentInParent <GUILayer> ();
				if (guilayer) {
					DestroyImmediate (guilayer);
				}
				var flarelayer = gameObject.GetComponentInParent <FlareLayer>();
				if (flarelayer) {
					DestroyImmediate (flarelayer);
				}
				DestroyImmediate (cam);
				var c = gameObject.GetComponentInParent <Camera>();
				if (c) {
					DestroyImmediate (c);
				}
			}
		}
	}

	void OnDestroy() {

	}

	private void OnGUI () {
		if (!mIsGUIdraw) {
			return;
		}
		GUI.color = new Color(0f, 0f, 0f, mColor.a);
		GUI.DrawTexture(new Rect (0f, 0f, Screen.width, Screen.height), Texture2D.whiteTexture);
	}

	/// <summary>
	/// Waits one frame before reporting the peak; if SetBlockOnEnd(true) is in effect then,
	/// mHandlerWait keeps the report pending and Update delivers OnFadeEnd(true) once the block is
	/// lifted.
	/// </summary>
	private IEnumerator endHandlerCouroutine () {
		yield return null;
		if (!mBlockOnEnd) {
			if (OnFadeEnd != null) {
				OnFadeEnd(true);
			}
			mHandlerWait = false;
		} else {
			mHandlerWait = true;
		}

	}

	void FinishHandler () {

		// Unpauses only if this fade paused the game itself when fading out began.
		if (StartFadeOut && GamePause) {
			PRIRATIX.gzApplication.IsPaused = false;
		}

		if (OnFadeEnd != null) {
			OnFadeEnd(false);
		}

		if (rootObject) {
			Destroy (rootObject);
		} else {
			Destroy (gameObject);
		}
	}


	void Update () {
		if (!mBlockOnEnd && mHandlerWait) {
			mHandlerWait = false;

			if (OnFadeEnd != null) {
				OnFadeEnd(true);
			}
		}
		// For example, with vel 0.25 at 60 fps alpha grows by about 0.0042 per frame and is
		// clamped to alphaMax on the frame that passes it.
		if (isFadeIn && mColor.a < alphaMax) {
			mColor = new Color (mColor.r, mColor.g, mColor.b , mColor.a += vel * Time.deltaTime);
			if (mColor.a >= alphaMax) {
				mColor.a = alphaMax;
				StartCoroutine (endHandlerCouroutine ());
				// With auto fade on, reaching the peak turns straight into fading out from the
				// next Update.
				if (mAutoFade) {
					isFadeIn = false;
				}
			}
			if (mSprite) {
				mSprite.color = mColor;
			}
		} else if (!isFadeIn && mColor.a > 0f) {

			// The game is paused once, on the first fade-out frame, and only when GamePause is
			// set.
			if (!StartFadeOut && GamePause) {
				StartFadeOut = true;
				PRIRATIX.gzApplication.IsPaused = true;
			}

			mColor = new Color (mColor.r, mColor.g, mColor.b , mColor.a -= vel * Time.deltaTime);
			if (mColor.a <= 0f) {
								mColor.a = 0f;
								FinishHandler ();
						}
			if (mSprite) {
				mSprite.color = mColor;
			}

		}
	}
}

namespace PRIRATIX {
	/// <summary>
	/// Заграняет экран.
	/// </summary>
	public class Fader : MonoBehaviour {
		
		/// <summary>
		/// Делегат события оконачния эффекта.
		/// </summary>
		public delegate void EndHandler (Fader fader);
		
		/// <summary>
		/// Событие конца эффекта.
		/// </summary>
		public event EndHandler OnFadeEnd;
		
		private float alpha;
		
		public float fadeSpeed = 2.5f;
		
		private int drawDepth = -1000;
		
		/// <summary>
		/// 1 darkens and -1 clears. It is set to 0 after a darkening ends, so the screen stays dark
		/// and OnFadeEnd fires only once.
		/// </summary>
		private int fadeDir = 1;

		/// <summary>
		/// Создание объекта эффекта.
		/// </summary>
		/// <returns>Ссылка на объект.</returns>
		public static Fader Create() {
			// Creates a fader that persists across scene loads and locks gameplay; since fadeDir
			// starts at 1 and alpha at 0, it starts darkening at once even without BeginFade.
			Fader newobject = null;
			GameObject go = new GameObject();
			if (go != null) {
				SingletonMB<SceneManager>.Instance._DontDestroyOnLoad(go);
				DontDestroyOnLoad(go);
				newobject = go.AddComponent<Fader>();
				SingletonMB<GameManager>.Instance.LockGameplay = true;
			}
			return newobject;
		}
		
		void OnGUI()
		{
			GUI.color = new Color(0f, 0f, 0f, alpha);
			// Depth -1000 draws the rectangle in front of IMGUI drawn at higher depths.
			GUI.depth = drawDepth;
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Texture2D.whiteTexture);
		}
		
		void Update()
		{
			alpha += fadeDir * fadeSpeed * Time.deltaTime;
			alpha = Mathf.Clamp01(alpha);

			// With fadeSpeed 2.5 a full fade takes 0.4 seconds.
			bool fadeOutCondition = (fadeDir > 0) && (alpha >= 1f);
			bool fadeInCondition = (fadeDir < 0) && (alpha <= 0f);
			if (fadeOutCondition || fadeInCondition)
			{
				if (fadeOutCondition) {
					fadeDir = 0;
				}
				if (OnFadeEnd != null) {
					OnFadeEnd(this);
				}
				// Only a clearing fade releases gameplay and destroys the object; a finished
				// darkening leaves the screen black until BeginFade(-1).
				if(fadeInCondition)
				{ 
					SingletonMB<GameManager>.Instance.LockGameplay = false;

					DestroyObject(gameObject);
				}
			}
		}
		
		public void SetAlpha(float alphaValue)
		{
			alpha = Mathf.Clamp01(alphaValue);
		}
		
		/// <summary>
		/// Запускает fade входа или выхода.
		/// </summary>
		/// <returns>Скорость fade.</returns>
		/// <param name="direction">Тип: fade входа или выхода.</param>
		public float BeginFade(int direction)
		{
			// Any direction not above zero starts at alpha 1; a direction of 0 then holds the
			// screen black.
			fadeDir = direction;
			if (fadeDir > 0)
			{
				alpha = 0f;
			}
			else
			{
				alpha = 1f;
			}
			return fadeSpeed;
		}
	}

}
