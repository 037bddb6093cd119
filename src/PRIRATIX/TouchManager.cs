/*
 * Passes EasyTouch gesture events on to the gzInputManager singleton, so the rest of the game
 * receives input through gzInputManager. OnEnable subscribes every handler and listens to
 * gzInputManager.OnMouseLock, and OnDisable removes the same set, so each enable holds exactly one
 * subscription. Each handler copies the gesture's start position and current position, plus the
 * finger index or the pinch delta, into the matching gzInputManager call. The lock flag, set
 * through OnMouseLock, blocks only the gestures that begin an interaction. Later events of a
 * gesture pass through while locked.
 */
using UnityEngine;

using HedgehogTeam.EasyTouch;

namespace PRIRATIX {
    /// <summary>
    /// Менеджер, который переводит сообщения от EasyTouch в gzInputManager
    /// специально, чтобы можно было заменить easytouch используемый для обработки действий пользователя. 
    /// </summary>
    public class TouchManager : SingletonMB<TouchManager> {
        /// <summary>
        /// Set through IsLock from OnMouseLock; only the tap, touch-up and swipe-start handlers
        /// check it.
        /// </summary>
        private bool _isLock = false;

        public void OnEnable() {
            SubscribeEasyTouch();

            gzInputManager.OnMouseLock += HandleOnMouseLock;
        }

        /// <summary>
        /// This must remove exactly what OnEnable added. Otherwise the static EasyTouch events
        /// would keep calling this component while it is disabled, and each event would arrive
        /// twice after the next enable.
        /// </summary>
        public void OnDisable() {
            UnsubscribeEasyTouch();

            gzInputManager.OnMouseLock -= HandleOnMouseLock;
        }

        public void SubscribeEasyTouch() {
            // Click
            EasyTouch.On_SimpleTap += On_SimpleTap_EasyTouch;

            EasyTouch.On_TouchUp += On_TouchUp_EasyTouch;        
            // A cancelled touch is reported as a drag end, so gzInputManager gets TouchMoveEnd for
            // it just as for a normal swipe end.
            EasyTouch.On_Cancel += On_SwipeEnd;        

            // Drag
            EasyTouch.On_SwipeStart += On_SwipeStart_EasyTouch;
            EasyTouch.On_Swipe += On_Swipe_EasyTouch;        
            EasyTouch.On_SwipeEnd += On_SwipeEnd;

            // Touch
            EasyTouch.On_LongTapStart += On_LongTapStart;
            EasyTouch.On_LongTapEnd += On_LongTapEnd;

            // Pinch
            EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
            EasyTouch.On_PinchIn += On_PinchIn;
            EasyTouch.On_PinchOut += On_PinchOut;
            EasyTouch.On_PinchEnd += On_PinchEnd;

            EasyTouch.On_Cancel2Fingers += On_Cancel2Fingers;

            // Pinch and twist settings are applied only when an EasyTouch instance exists;
            // unsubscribing does not reset them.
            if (EasyTouch.instance != null) {
                EasyTouch.SetEnablePinch(true);
                EasyTouch.SetEnableTwist(false);
            }
        }

        public void UnsubscribeEasyTouch() {
            // Click
            EasyTouch.On_SimpleTap -= On_SimpleTap_EasyTouch;

            EasyTouch.On_TouchUp -= On_TouchUp_EasyTouch;
            EasyTouch.On_Cancel -= On_SwipeEnd;

            // Drag
            EasyTouch.On_SwipeStart -= On_SwipeStart_EasyTouch;
            EasyTouch.On_Swipe -= On_Swipe_EasyTouch;
            EasyTouch.On_SwipeEnd -= On_SwipeEnd;

            // Touch
            EasyTouch.On_LongTapStart -= On_LongTapStart;
            EasyTouch.On_LongTapEnd -= On_LongTapEnd;

            // Pinch
            EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
            EasyTouch.On_PinchIn -= On_PinchIn;
            EasyTouch.On_PinchOut -= On_PinchOut;
            EasyTouch.On_PinchEnd -= On_PinchEnd;

            EasyTouch.On_Cancel2Fingers -= On_Cancel2Fingers;
        }

        /// <summary>
        /// Обработка клика
        /// </summary>
        private void On_SimpleTap_EasyTouch(Gesture gesture) {        
            // A tap is dropped while locked or while gzInputManager.IsMouseActive is false.
            if (!_isLock && gzInputManager.IsMouseActive) {
                SingletonMB<gzInputManager>.Instance.SimpleTouch(gesture.startPosition, gesture.position, gesture.fingerIndex);
            }
        }

        private void On_TouchUp_EasyTouch(Gesture gesture) {
            if (!_isLock && gzInputManager.IsMouseActive) {
                SingletonMB<gzInputManager>.Instance.TouchUp(gesture.startPosition, gesture.position, gesture.fingerIndex);
            }
        }

        /// <summary>
        /// Обработка начала драга
        /// </summary>
        private void On_SwipeStart_EasyTouch(Gesture gesture) {
            if (!_isLock && gzInputManager.IsMouseActive) {
                SingletonMB<gzInputManager>.Instance.TouchMoveStart(gesture.startPosition, gesture.position, gesture.fingerIndex);
            }
        }

        /// <summary>
        /// Обработка драга
        /// </summary>
        private void On_Swipe_EasyTouch(Gesture gesture) {
            // Moves and ends skip the lock check, so a drag begun before a lock still receives
            // TouchMove and TouchMoveEnd until it finishes.
            SingletonMB<gzInputManager>.Instance.TouchMove(gesture.startPosition, gesture.position, gesture.fingerIndex);
        }

        /// <summary>
        /// Обработка окончания драга
        /// </summary>
        private void On_SwipeEnd(Gesture gesture) {
            SingletonMB<gzInputManager>.Instance.TouchMoveEnd(gesture.startPosition, gesture.position, gesture.fingerIndex);
        }

        /// <summary>
        /// Обработка ldown
        /// </summary>
        private void On_LongTapStart(Gesture gesture) {
            // Long taps also bypass the lock and IsMouseActive checks.
            SingletonMB<gzInputManager>.Instance.LongTouchStart(gesture.startPosition, gesture.position, gesture.fingerIndex);
        }

        /// <summary>
        /// Обработка lup
        /// </summary>
        private void On_LongTapEnd(Gesture gesture) {
            SingletonMB<gzInputManager>.Instance.LongTouchEnd(gesture.startPosition, gesture.position, gesture.fingerIndex);
        }

        /// <summary>
        /// Обработка зума
        /// </summary>
        private void On_TouchStart2Fingers(Gesture gesture) {
            // The two-finger calls pass positions only, with no finger index.
            SingletonMB<gzInputManager>.Instance.TouchStart2Fingers(gesture.startPosition, gesture.position);
        }

        /// <summary>
        /// Обработка зума
        /// </summary>
        private void On_Cancel2Fingers(Gesture gesture) {
            SingletonMB<gzInputManager>.Instance.TouchCancel2Fingers(gesture.startPosition, gesture.position);
        }

        /// <summary>
        /// Обработка зума
        /// </summary>
        private void On_PinchIn(Gesture gesture) {
            // Pinch events bypass the lock; deltaPinch is passed first and unchanged.
            SingletonMB<gzInputManager>.Instance.PinchIn(gesture.deltaPinch, gesture.startPosition, gesture.position);
        }

        /// <summary>
        /// Обработка зума
        /// </summary>
        private void On_PinchOut(Gesture gesture) {
            SingletonMB<gzInputManager>.Instance.PinchOut(gesture.deltaPinch, gesture.startPosition, gesture.position);
        }

        /// <summary>
        /// Обработка зума
        /// </summary>
        private void On_PinchEnd(Gesture gesture) {
            SingletonMB<gzInputManager>.Instance.PinchEnd(gesture.startPosition, gesture.position);
        }

        /// <summary>
        /// Возвращает или задает блокировку
        /// </summary>
        public bool IsLock {
            get {
                return _isLock;
            }
            // Every assignment writes a log line, even when the value does not change.
            set {
                _isLock = value;
                Debug.Log("Mouse locked " + value);
            }
        }

        private void HandleOnMouseLock(bool bLock) {
            // Goes through the property rather than the field, so each lock change is logged.
            IsLock = bLock;
        }

    }
}
