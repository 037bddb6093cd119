/*
 * Lets a gamepad cycle the brush colour through PaintJars with two named button actions. Start
 * waits one frame, registers button-release handlers, and creates a hint icon on the brush when a
 * gamepad is enabled. OnGamepadActivate rebuilds or removes that icon as gamepads are switched,
 * and OnDestroy removes the handlers. Each press finds the current colour among the jars and steps
 * to the neighbouring jar with wrap-around, writing the colour to both the controller and the
 * brush.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Minigames
{
    public class PaintSelector_Gamepad : MonoBehaviour 
    {
        [Tooltip("Контроллер миниигры.")]
        public MothersPaintingMinigameController Controller = null;

        [Tooltip("Кисточка.")]
        public PaintingBrush Brush = null;

        [Tooltip("Префаб иконки, показывающей кнопки для смены цвета кисти.")]
        public PRIRATIX.GamepadZoneIcon ChangeColorIconPrefab = null;
        /// <summary>
        /// Instance made from the prefab; it is destroyed and recreated on each gamepad activation
        /// change.
        /// </summary>
        private PRIRATIX.GamepadZoneIcon ChangeColorIcon = null;


        [Tooltip("Баночки с красками различных цветов.")]
        public List<PaintingJar> PaintJars = new List<PaintingJar>();

		[Tooltip("Имя экшена для выбора предыдущего цвета.")]
		public string PrevColor_ActionName = string.Empty; 
		[Tooltip("Имя экшена для выбора следующего цвета.")]
		public string NextColor_ActionName = string.Empty; 


		IEnumerator Start()
		{
			yield return null;

            if (PrevColor_ActionName != string.Empty)
                PRIRATIX.GamepadManager.AddInputEventDelegate_ButtonRelease(PrevColor_ActionName, OnPrevColor);

            if (NextColor_ActionName != string.Empty)
                PRIRATIX.GamepadManager.AddInputEventDelegate_ButtonRelease(NextColor_ActionName, OnNextColor);

            if (PRIRATIX.SingletonMB<PRIRATIX.GamepadManager>.Instance.IsGamepadEnabled && ChangeColorIconPrefab)
                ChangeColorIcon = PRIRATIX.GamepadZoneIcon.Create(ChangeColorIconPrefab, Brush.transform, Brush.transform.position);

            PRIRATIX.GamepadManager.OnActivate += OnGamepadActivate;
		}

		void OnDestroy()
		{
			if(PrevColor_ActionName != string.Empty)
				PRIRATIX.GamepadManager.RemoveInputEventDelegate_ButtonRelease(PrevColor_ActionName, OnPrevColor);

			if(NextColor_ActionName != string.Empty)
				PRIRATIX.GamepadManager.RemoveInputEventDelegate_ButtonRelease(NextColor_ActionName, OnNextColor);

            PRIRATIX.GamepadManager.OnActivate -= OnGamepadActivate;
		}

        /// <summary>
        /// Any existing icon is destroyed first, so an activation change never leaves two icons.
        /// </summary>
        void OnGamepadActivate(bool bActive)
        {
            if (ChangeColorIcon != null)
                Destroy(ChangeColorIcon.gameObject);

            if (bActive && ChangeColorIconPrefab)
                ChangeColorIcon = PRIRATIX.GamepadZoneIcon.Create(ChangeColorIconPrefab, Brush.transform, Brush.transform.position);
        }

        void OnPrevColor(Rewired.InputActionEventData obj)
        {
            if (Controller != null)
            {
                int index = GetCurrentPaint(Controller.CurrentColor);
                SelectColor(--index);
            }
        }

        void OnNextColor(Rewired.InputActionEventData obj)
        {
            if (Controller != null)
            {
                int index = GetCurrentPaint(Controller.CurrentColor);
                SelectColor(++index);
            }
        }

        /// <summary>
        /// Returns the index of the first jar whose colour exactly equals currentColor, or -1 when
        /// none does, for example the starting white brush when no jar is white.
        /// </summary>
        int GetCurrentPaint(Color currentColor)
        {
            int index = 0;

            foreach (var paint in PaintJars)
            {
                if (paint.MyColor == currentColor)
                {
                    return index;
                }

                ++index;
            }

            return -1;
        }

        /// <summary>
        /// Out-of-range indices wrap: with four jars, -1 becomes 3 and 4 becomes 0. Any negative
        /// value maps to the last jar, so a not-found -1 stepped back to -2 also lands on the last
        /// jar, and stepped forward to 0 lands on the first.
        /// </summary>
        void SelectColor(int newPaint)
        {
            if (PaintJars == null || Brush == null)
                return;

            if (newPaint < 0)
                newPaint = PaintJars.Count - 1;
            else if (newPaint >= PaintJars.Count)
                newPaint = 0;

            if (Controller != null)
            {
                Controller.CurrentColor = PaintJars[newPaint].MyColor;
            }
            // The colour is set directly, bypassing the controller's drop handlers.
            Brush.SetColor(Controller.CurrentColor);
        }
    }
}
