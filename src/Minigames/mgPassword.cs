/*
 * Runs a code-entry minigame in which each clickable mgPasswordItem enters its Bit into the next
 * code position. Activation fixes the valid code, random when ValidCode is negative, splits it
 * into per-position digits and enables the click zones. Filling the last position triggers a full
 * comparison. A wrong code resets the entry and reports a loss, a right one reports a win, and
 * subclasses hook the per-digit virtuals to show feedback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Minigames {
    public class mgPassword : MinigameController {

        [Tooltip("Длина кода (к-во цифр).")]
        public int CodeLength = 0;
        private int CurrDigit = 0;

        [Tooltip("Кликабельные зоны для ввода цифр кода.")]
        public List<mgPasswordItem> ClickableItems = new List<mgPasswordItem>();
        [Tooltip("Правильный код. Если < 0, то будет сгенерирован случайный.")]
        public int ValidCode = -1;

        protected List<int> ValidCodeVector = new List<int>();
        protected List<int> EnteredCodeVector = new List<int>();

        #region PLAYER MONO
        private void OnEnable() {
            //подписаться на события кликов
            foreach (var clk in ClickableItems) {
                var clkObj = clk.GetComponent<PRIRATIX.ClickableObject>();
                if (clkObj) {
                    clkObj.OnClick += ClicktHandler;
                }
            }

            base.OnEnable();
        }
        private void OnDisable() {
            //отписаться от событий кликов
            foreach (var clk in ClickableItems) {
                var clkObj = clk.GetComponent<PRIRATIX.ClickableObject>();
                if (clkObj) {
                    clkObj.OnClick -= ClicktHandler;
                }
            }
            base.OnDisable();
        }
        #endregion

        #region MINIGAME CONTROLLER
        /// <summary>
        /// Переопределить для мини-игры при открытии и закрытии.
        /// </summary>
        /// <param name="bActive"></param>
        public override void SetMinigameActive(bool bActive) {
            if (bActive) {

                // After randomizing, ValidCode is non-negative, so later activations reuse that
                // same code.
                if (ValidCode < 0) {
                    RandomizeCode();
                }

                int divider = 1;
                ValidCodeVector.Clear();
                // divider starts at 10^(CodeLength-1), and digits are taken most significant
                // first: CodeLength 3 and ValidCode 312 give 3 (tmp 12), then 1 (tmp 2), then 2.
                for (int i = 1; i < CodeLength; i++) divider *= 10;
                int tmp = ValidCode;
                for (int i = 0; i < CodeLength; i++) {
                    ValidCodeVector.Add(tmp / divider);
                    tmp = tmp % divider;
                    divider/= 10;
                }
            }

            foreach (var clk in ClickableItems) {
                var clkObj = clk.GetComponent<PRIRATIX.ClickableObject>();
                if (clkObj) {
                    clkObj.enabled = bActive;
                }
            }

            // Entry is reset on both activation and deactivation.
            BeginEnterCode();
        }
        #endregion

        #region PASSWORD 
        public virtual void RandomizeCode() {

            List<int> tmpdigs = new List<int>();
            ValidCode = 0;
            int rate = 1;

            // заполняем список возможных цифр
            for (int i = 1; i<= CodeLength; ++i) {
                tmpdigs.Add(i);
            }
            // генерируем код
            for (int i = 0; i < CodeLength; ++i) {
                int indx = (int)(Random.value * tmpdigs.Count);
                int dig = tmpdigs[indx];
                ValidCode += dig * rate;
                rate *= 10;
                tmpdigs.RemoveAt(indx);
            }
        }

        public virtual void EnterDigit(int digit, int val) {
            // digit is the position index and val the entered value. Per-digit feedback fires at
            // once, but the whole code is judged only when the last position is filled.
            EnteredCodeVector[digit] = val;
            OnDigitEnter(digit, val);
            if (val == ValidCodeVector[digit]) {
                OnRightDigit(digit, val);
            } else {
                OnErrorDigit(digit, val);
            }
            if (digit == CodeLength - 1) {
                CheckWinState();
            }
        }

        public virtual void OnDigitEnter(int digit, int val) {
            // in ovverride
        }
        public virtual void OnRightDigit(int digit, int val) {
            // in ovverride
        }
        public virtual void OnErrorDigit(int digit, int val) {
            // in ovverride
        }

        public virtual void BeginEnterCode() {
            CurrDigit = 0;
            EnteredCodeVector.Clear();
            for (int i = 0; i < CodeLength; ++i) {
                // -1 marks an empty position and is passed to OnDigitEnter, so overrides can clear
                // each slot's display.
                EnteredCodeVector.Add(-1);
                OnDigitEnter(i, -1);
            }
        }
        #endregion

        /// <summary>
        /// Проверить введённый код.
        /// </summary>
        protected virtual bool CheckWictory() {
            for (int i = 0; i< CodeLength; ++i) {
                if (EnteredCodeVector[i] != ValidCodeVector[i]) {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Проверить выигрышную комбинацию.
        /// </summary>
        protected override void CheckWinState() {

            if (!IsActive()) {
                return;
            }
            // A wrong code clears the entry before the loss is reported, so the next click starts
            // again at position 0.
            if (!CheckWictory()) {
                BeginEnterCode();
                SetWinState(false);
                return;
            } else {
                SetWinState(true);
            }
        }

        #region CLICKS
        /// <summary>
        /// Enter the digit of the clicked item.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual bool ClicktHandler(PRIRATIX.ClickableObject obj) {
            var itm = obj.GetComponent<mgPasswordItem>();
            if (itm != null) {
                // Post-increment: the click fills position CurrDigit, then moves to the next one.
                EnterDigit(CurrDigit++, itm.Bit);
            }

            return true;
        }
        #endregion


    }
}
