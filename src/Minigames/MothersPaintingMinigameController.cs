/*
 * Drives a colouring minigame. A dragged brush dropped on a PaintingJar takes that jar's colour;
 * dropped on a PaintingPart, it paints the part with the current colour, saves it and rechecks the
 * win. Drops arrive through the static DropZone broadcast, which is subscribed only while this
 * component is enabled, and they are ignored until SetMinigameActive sets IsActivated. The win
 * state holds once UpdateProgress reaches 100. Saved part colours are loaded each time the
 * minigame is activated or deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minigames
{
    public class MothersPaintingMinigameController : MinigameController
    {
        [Tooltip("Будет ли скрипт искать разукрашки сам или их задали в редакторе")]
        public bool FindPartsOnStart = false;

        [Tooltip("Разукрашки, установленные в редакторе вручную или найденные скриптом")]
        public List<PaintingPart> MyParts = new List<PaintingPart>();

        [Tooltip("Активирована ли игра (можно брать кисточку, макать в банки и т.д.)")]
        public bool IsActivated = false;

        [Tooltip("Активный цвет (Цвет кисточки)")]
        public Color CurrentColor = Color.white;

        [Tooltip("Можно ли перекрашивать 'правильный' цвет")]
        public bool CanPaintCorrectColor = true;

        [Tooltip("Можно ли раскрашивать в белый цвет")]
        public bool CanPaintWhite = false;

        [Tooltip("NGUI текст куда выводить % прогресса")]
        public UILabel LabelProgress = null;


        /// <summary>
        /// The broadcast is static, so unsubscribing in OnDisable stops a disabled controller from
        /// reacting to drops.
        /// </summary>
        protected void OnEnable()
        {
            base.OnEnable();
            PRIRATIX.DropZone.OnDropBroadcast += DropZone_OnDropBroadcast;
        }

        protected void OnDisable()
        {
            base.OnDisable();
            PRIRATIX.DropZone.OnDropBroadcast -= DropZone_OnDropBroadcast;
        }


        void Awake()
        {
            // The scene search runs only when no parts were set in the editor, and it runs before
            // base.Awake.
            if (FindPartsOnStart && MyParts.Count < 1)
            {
                //Ищем все разукрашки на сцене
                MyParts = new List<PaintingPart>(FindObjectsOfType<PaintingPart>());
            }
			base.Awake();
        }

        void RemoveDuplicates()
        {
            //Убираем дубликаты из списка 
            MyParts.Sort();
            int i = 0;
            while (i < MyParts.Count - 1)
            {
                if (MyParts[i] == MyParts[i + 1])
                {
                    MyParts.RemoveAt(i);
                    continue;
                }
                i++;
            }
        }

        /// <summary>
        /// A jar is tried before a part. A handled drop sets DragContinue on the dragged object and
        /// returns true; an unhandled one returns false.
        /// </summary>
        bool DropZone_OnDropBroadcast(PRIRATIX.DragableObject _dragable, PRIRATIX.DropZone _zone)
        {
            bool sucess = false;
            if (IsActivated)
            {
                //Кисточку можно уронить только в специальную зону
                sucess = TryDropJar(_dragable, _zone);

                //Или на разукрашку
                if (!sucess)
                {
                    sucess = TryDropPart(_dragable, _zone);
                }
            }
            if (sucess)
            {
                _dragable.DragContinue = true;
            }
            return sucess;
        }

        /// <summary>
        /// Any object dropped on a jar changes CurrentColor, but only an object carrying a
        /// PaintingBrush is tinted.
        /// </summary>
        bool TryDropJar(PRIRATIX.DragableObject _dragable, PRIRATIX.DropZone _zone)
        {
            //Проверяем есть ли баночка в зоне
            PaintingJar jar = _zone.GetComponent<PaintingJar>();

            if (jar == null)
                return false;

            //Окрашиваем кисточку (обновляем CurrentColor)
            CurrentColor = jar.MyColor;

            //окрашиваем кисточку
            PaintingBrush brush = _dragable.GetComponent<PaintingBrush>();
            if (brush != null)
                brush.SetColor(CurrentColor);

            return true;
        }

        /// <summary>
        /// CurrentColor starts white, so with CanPaintWhite off no part can be painted until a jar
        /// of another colour has been used. Rejected drops return false.
        /// </summary>
        bool TryDropPart(PRIRATIX.DragableObject _dragable, PRIRATIX.DropZone _zone)
        {
            //Если хотяб одна баночка или кисточка белого цвета
            if (!CanPaintWhite && CurrentColor == Color.white)
                return false;

            //Проверяем может в зоне есть разукрашка
            PaintingPart part = _zone.GetComponent<PaintingPart>();

            if (part == null)
                return false;

            //Проверяем можно ли перекрашивать 'правильный' цвет
            if (!CanPaintCorrectColor && part.IsColorCorrect)
                return false;

            //Окрашиваем часть
            part.SetColor(CurrentColor);

            //Сохраняем
            part.Save();

            //Прверяем, возможно мы только что закончили раскраску)
            CheckWinState();
            // The part is saved before the win check, so the new colour survives a reload.
            return true;
        }


        /// <summary>
        /// An inactive controller never changes its win state here.
        /// </summary>
        protected override void CheckWinState() 
        {
            if (IsActive() == false)
                return;

            int progress = UpdateProgress();

            if (progress < 100)
            {
                //Не все разукрашки верно закрашены
                SetWinState(false);
            }
            else
            {
                SetWinState(true);
            }
        }

        /// <summary>
        /// Share of correctly coloured parts as a whole percentage: the wrong share is scaled and
        /// truncated first. With 8 parts and 3 wrong, 3/8*100 = 37.5 truncates to 37, giving
        /// progress 63.
        /// </summary>
        int UpdateProgress()
        {
            //Обновляем лейбу с % прогресса
            List<PaintingPart> not_correct_parts = MyParts.FindAll(_part => _part.IsColorCorrect == false);

            int progress = 100 - (int)((float)not_correct_parts.Count / (float)MyParts.Count * 100f);

            if (LabelProgress != null)
                LabelProgress.text = progress.ToString() + "%";

            return progress;
        }

		/// <summary>
		/// Loads saved colours before the base activation, sets IsActivated so drops are accepted
		/// or ignored, and rechecks, so a picture already fully painted in the save reports its win
		/// immediately.
		/// </summary>
		public override void SetMinigameActive(bool bActive)
		{
			LoadGame();
			base.SetMinigameActive(bActive);
			
			IsActivated = bActive;
			CheckWinState();
		}

        /// <summary>
        /// Deletes each part's four saved channel keys, the same keys PaintingPart.Save writes;
        /// colours already on screen stay as they are.
        /// </summary>
        public void ResetColors()
        {
            MyParts.ForEach(_part =>
            {
				string sceneName = PRIRATIX.SceneManager.GetSceneName(this.transform);
				foreach (string channel in new[] { "r", "g", "b", "a" })
					PRIRATIX.Profile.DeleteLocalVar(_part.name + "_Color_" + channel, sceneName);
            });
        }

        public void SaveGame()
        {
            MyParts.ForEach(_part =>
            {
                _part.Save();
            });
        }

        /// <summary>
        /// Each part with a saved colour applies it without a fade; parts without one keep their
        /// current colour.
        /// </summary>
        public void LoadGame()
        {
            MyParts.ForEach(_part =>
            {
                _part.Load();
            });
        }
    }
}
