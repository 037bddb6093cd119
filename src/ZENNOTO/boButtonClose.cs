/*
 * A close button for a zoom scene that also reacts to clicks from a ClickableObject on the same
 * object. On click it plays an attached UIPlaySound if there is one, finds the scene this object
 * belongs to and, when that scene is loaded, either hides the zoom or closes it, depending on
 * Hide.
 */
using PRIRATIX;

namespace ZENNOTO
{
    public class boButtonClose : boButton
    {
        public bool Hide = false;
        ClickableObject clickObj;
        /// <summary>
        /// These hide the base methods with new; each calls the base version, before its own work
        /// or after it in OnDisable, so base setup and teardown still run.
        /// </summary>
        protected new void Awake()
        {
            base.Awake();
            clickObj = GetComponent<ClickableObject>();
        }

        protected new void OnEnable()
        {
            base.OnEnable();
            if (clickObj)
                clickObj.OnClick += clickable_OnClick;
        }

        protected new void OnDisable()
        {
            if (clickObj)
                clickObj.OnClick -= clickable_OnClick;
            base.OnDisable();
        }

        protected bool clickable_OnClick(ClickableObject obj)
        {
            OnClick();
            return true;
        }


        protected override void OnClick()
        {
            UIPlaySound sound = GetComponent<UIPlaySound>();
            if (sound)
                sound.Play();
            string zoomName = SceneManager.GetSceneName(transform);
            if (SceneManager.IsSceneLoaded(zoomName))
            {
                if (Hide)
                    SingletonMB<GameManager>.Instance.SetZoomVisible(zoomName, false);
                else
                    SingletonMB<GameManager>.Instance.CloseZoom(zoomName);
            }
        }
    }
}
