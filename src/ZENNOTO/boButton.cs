/*
 * A button that switches between three child state objects (normal, hovered and pressed) in
 * response to Unity mouse messages. It resets to normal whenever it is enabled or awakened.
 */
using UnityEngine;
using System.Collections;

namespace ZENNOTO
{
    public class boButton : PRIRATIX.ButtonBase
    {
        [Tooltip("Нормальное состояние для кнопки.")]
        public GameObject NormalState;
        [Tooltip("Активное состояние для кнопки.")]
        public GameObject ActiveState;
        [Tooltip("Состояние нажатия для кнопки.")]
        public GameObject PressedState;

        protected void OnEnable()
        {
            base.OnEnable();
            OnButtonOver(false);
        }

        protected void Awake()
        {
            base.Awake();
            OnButtonOver(false);
        }

        bool OnButtonOver(bool bOver)
        {
            // Cancels a pending delayed release from OnMouseUp. Leaving the button also hides the
            // pressed state at once.
            StopAllCoroutines();

            if (NormalState != null)
                NormalState.SetActive(!bOver);
            if (ActiveState != null)
                ActiveState.SetActive(bOver);
            if (!bOver && PressedState != null)
                PressedState.SetActive(false);

            return true;
        }

        void OnMouseEnter()
        {
            OnButtonOver(true);
        }

        void OnMouseExit()
        {
            OnButtonOver(false);
        }

        void OnMouseDown()
        {
            // Stops a pending release, so it cannot hide this new press.
            StopAllCoroutines();

            if (PressedState != null)
                PressedState.SetActive(true);
        }

        /// <summary>
        /// Unity runs this message as a coroutine, so the pressed state stays visible for 0.05
        /// seconds after release unless a hover change or a new press cancels it.
        /// </summary>
        IEnumerator OnMouseUp()
        {
            yield return new WaitForSeconds(0.05f);

            if (PressedState != null)
                PressedState.SetActive(false);
        }

        protected override void OnClick()
        {
        }
    }
}
