/*
 * Plays the opening and closing of a zoom view and limits the tk2d camera's viewport to the zoom's
 * area. Start saves the object's scene position, moves it to the world point of the last click,
 * locks gameplay and tweens it back; when the tween ends the viewport is cropped to ZoomRect and
 * gameplay unlocks. The GameManager zoom-close event undoes this: full viewport, camera moved
 * aside, and a tween back to the click point. Zoom events from a parent ZoomableScreen reset or
 * reapply the crop. If the current level's menu scene is not loaded yet, the object is wrapped and
 * kept hidden until that scene loads.
 */
using UnityEngine;
namespace PRIRATIX
{
    using DG.Tweening;
    public class boZoom : MonoBehaviour
    {
        public Camera ZoomCamera;
        public BoxCollider2D ZoomRect;
        tk2dCamera MyTk2dCamera;
        ZoomableScreen zoomScreen;

        public float FadeAnimDuration = 1f;
        /// <summary>
        /// p1 holds the local position at the click point, where closing ends; p2 holds the
        /// position set in the scene, where opening ends.
        /// </summary>
        Vector3 p1 = new Vector3(0, 0, 0);
        Vector3 p2 = new Vector3(0, 0, 0);

        void Awake()
        {
            if (ZoomCamera == null)
                ZoomCamera = GestureManager.FindObjectCamera(gameObject);
            // The methods below use MyTk2dCamera without a check, so the camera must carry a
            // tk2dCamera.
            MyTk2dCamera = ZoomCamera.GetComponent<tk2dCamera>();
        }

        void Start()
        {
            p2 = gameObject.transform.localPosition;
            // z is zeroed so the click point lands on the 2D plane rather than at the camera's
            // depth.
            Vector3 initpos = ZoomCamera.ScreenToWorldPoint(SingletonMB<GestureManager>.Instance.LastClickPosition);
            initpos.z = 0;
            transform.position = initpos;
            p1 = transform.localPosition;
            transform.DOLocalMove(p2, FadeAnimDuration).OnComplete(() =>
            {
                SetupZoomViewRect();
                SingletonMB<GameManager>.Instance.LockGameplay = false;
            });
            GameManager.OnZoomClose += OnZoomClose;
            Renderer r = GetComponent<Renderer>();
            if (r && r.material)
            {
                Color c = r.material.color;
                c.a = 1.4f;
                r.material.color = c;
            }
            // The lock is released only by the opening tween's completion callback.
            SingletonMB<GameManager>.Instance.LockGameplay = true;

            if (SingletonMB<Adv.advGameplayMenuManager>.Instance != null && SingletonMB<Adv.advGameplayMenuManager>.Instance.GetMenuComparer() == null)
            {
                string menu = SingletonMB<Adv.advGameplayMenuManager>.Instance.GetLevelMenu(SingletonMB<GameManager>.Instance.GetCurrentLevel());

                if (!string.IsNullOrEmpty(menu) && !SceneManager.IsSceneLoaded(menu))
                {
                    OnPanelStartLoading(menu);
                }
            }

            zoomScreen = GetComponentInParent<ZoomableScreen>();
            if (zoomScreen)
                zoomScreen.OnZoomScreen += HandleOnZoomScreen;
        }

        void HandleOnZoomScreen(ZoomableScreen screen, float currZoom, float prevZoom, Vector2 zoomPos)
        {
            // Any zoom other than exactly 1 resets to the full viewport; coming back to 1 crops to
            // ZoomRect again.
            SetupZoomViewRect(currZoom != 1f);
        }

        void OnPanelStartLoading(string menu)
        {
            GameObject obj = new GameObject();
            int index = gameObject.transform.GetSiblingIndex();
            obj.transform.SetParent(gameObject.transform.parent, false);
            // The wrapper takes this object's parent and sibling index, so the zoom keeps its
            // place in the hierarchy while it waits hidden.
            gameObject.transform.SetParent(obj.transform, false);
            obj.transform.SetSiblingIndex(index);
            boZoomAnimAfterMenu anim = obj.AddComponent<boZoomAnimAfterMenu>();
            anim.SetChild(gameObject);
            anim.SetMenuName(menu);
        }


        void SetupZoomViewRect(bool bOnlyResetViewRect = false)
        {
            if (ZoomRect == null)
            {
                Debug.Log("boZoom: ZoomRect not selected in scene " + transform.root.name + "!", gameObject);
                return;
            }

            bool bActive = ZoomRect.isActiveAndEnabled;
            //Если ZoomRect неактивен - активируем его, так как для вычисления Rect от него зависит работа камеры
            if (!bActive) ZoomRect.enabled = true;

            //Переносим камеру в левый нижний угол экрана
            MyTk2dCamera.transform.position = new Vector3(0, 0, -10f);

            //back to 0 and 0 and 1 width and height
            MyTk2dCamera.CameraSettings.rect = new Rect(0f, 0f, 1f, 1f);

            //Ставим камеру по отниу точку от ZoomRect
            if (!bOnlyResetViewRect)
            {
                // Example: native resolution 1024x768 and ZoomRect bounds starting at (256, 192)
                // with size 512x384 give the viewport (0.25, 0.25, 0.5, 0.5). Width and height use
                // the collider's local size, so its scale is not applied, while the corner uses
                // world bounds.
                MyTk2dCamera.transform.position = new Vector3(ZoomRect.bounds.min.x, ZoomRect.bounds.min.y, -10f);

                //Теперь вычислим резултирующие long и lat (в нормированном к 1 виде, так как это требуется камерой)
                float width = ZoomRect.size.x / MyTk2dCamera.nativeResolutionWidth;
                float height = ZoomRect.size.y / MyTk2dCamera.nativeResolutionHeight;
                float rectX = MyTk2dCamera.transform.position.x / MyTk2dCamera.nativeResolutionWidth;
                float rectY = MyTk2dCamera.transform.position.y / MyTk2dCamera.nativeResolutionHeight;

                //Устанавливаем это в камеру
                MyTk2dCamera.CameraSettings.rect = new Rect(rectX, rectY, width, height);
            }

            //Ставим ZoomRect в исходное состояние
            if (!bActive) ZoomRect.enabled = false;
        }

        void OnDestroy()
        {
            GameManager.OnZoomClose -= OnZoomClose;
            if (zoomScreen)
                zoomScreen.OnZoomScreen -= HandleOnZoomScreen;
        }

        void OnZoomClose(RootObject level)
        {
            // Gameplay stays locked while the object tweens back to the click point.
            MyTk2dCamera.CameraSettings.rect = new Rect(0f, 0f, 1f, 1f);
            MyTk2dCamera.transform.position = new Vector3(0, 0, -500);
            SingletonMB<GameManager>.Instance.LockGameplay = true;
            transform.DOLocalMove(p1, FadeAnimDuration).OnComplete(() =>
            {
                SingletonMB<GameManager>.Instance.LockGameplay = false;
            });
        }
    }
}
