/*
 * Runs a code lock shown as a cross that rotates for each correct digit. The base password logic
 * calls OnRightDigit and OnErrorDigit. A right digit plays a rotation effect and lights the skull
 * effect at that digit's index. An error drops the cross, clears the skulls and restarts entry.
 * Each effect is spawned beside CrossUp, hides the static cross and locks gameplay. When its
 * animation ends, the effect is destroyed by EndCrossAnimation or ShowCrossUpAnimation, which
 * restore the static objects. The arrows are shown and hidden only while no gamepad is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Minigames;
using PRIRATIX;

namespace ZENNOTO
{
    public class mgCrossMinigameController : mgPassword
    {
        [Tooltip("Крест в поднятом состоянии.")] public GameObject CrossUp;
        [Tooltip("Крест в опущенном состоянии.")] public GameObject CrossDown;
        [Tooltip("Стрелка для вращения креста в направлении по-часовой стрелке.")] public GameObject ArrowClockwise;
        [Tooltip("Стрелка для вращения креста в направлении по-часовой стрелке.")] public GameObject ArrowCounterClockwise;
        [Tooltip("Префаб анимации, когда крест поднимается.")] public gzEffect CrossUpAnimation;
        [Tooltip("Префаб анимации, когда крест опускается.")] public gzEffect CrossDownAnimation;
        [Tooltip("Префаб анимации, когда крест вращается по часовой стрелке.")] public gzEffect CrossСlockwiseAnimation;
        [Tooltip("Префаб анимации, когда крест вращается против часовой стрелки.")] public gzEffect CrossCounterСlockwiseAnimation;
        [Tooltip("Эффекты выделения черепов при повороте креста в правильном направлении.")] public List<GameObject> ScullsEffects = new List<GameObject>();
        /// <summary>
        /// Guards the first raise in SetMinigameActive. It is set before the delayed animation
        /// starts, so activating again within that delay does not queue a second raise.
        /// </summary>
        private bool IsCrossUp = false;

        public override void OnRightDigit(int digit, int value)
        {
            base.OnRightDigit(digit, value);

            // A digit value of 0 turns the cross counter-clockwise, and any other value turns it
            // clockwise.
            ShowCrossRotation(value == 0);
            // The range check lets digits beyond the skull list pass without lighting anything,
            // e.g. digit 4 when there are four skulls.
            if(digit >= 0 && digit < ScullsEffects.Count)
            {
                ScullsEffects[digit].SetActive(true);
            }
        }
		
        public override void OnErrorDigit(int digit, int value)
        {
            base.OnErrorDigit(digit, value);

            ShowCrossDownAnimation();
            foreach (var a in ScullsEffects)
            {
                a.SetActive(false);
            }

            // Entry restarts right away, while the drop effect is still playing.
            BeginEnterCode();
        }
		
        public override void SetMinigameActive(bool bActive)
        {
            base.SetMinigameActive(bActive);

            // Every call resets to the lowered cross with no skulls lit, and only the first call
            // raises it again.
            if (CrossDown)
                CrossDown.SetActive(true);

            if(CrossUp)
                CrossUp.SetActive(false);

            foreach (var a in ScullsEffects)
            {
                a.SetActive(false);
            }

            if (!IsCrossUp)
            {
                if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
                {
                    if (ArrowClockwise)
                        ArrowClockwise.SetActive(false);

                    if (ArrowCounterClockwise)
                        ArrowCounterClockwise.SetActive(false);
                }

                // After the 0.2 s delay, null is passed to ShowCrossUpAnimation, since there is no
                // drop effect to destroy.
                StartCoroutine(DelayedCrossUp());
                IsCrossUp = true;
            }
        }
		
        IEnumerator DelayedCrossUp()
        {
            yield return new WaitForSeconds(0.2f);

            ShowCrossUpAnimation(null);
        }

        private void ShowCrossRotation(bool bCounterClockwise)
        {
            if (CrossUp)
            {
                var a = bCounterClockwise ? CrossCounterСlockwiseAnimation : CrossСlockwiseAnimation;
                if (a)
                {
                    // The effect is parented to CrossUp's parent so it appears where the static
                    // cross sits.
                    var rotateAnimation = gzEffect.InstantiateEffect(a, CrossUp.transform.parent, false, false);
                    CrossUp.SetActive(false);
                    if (rotateAnimation)
                    {
                        SingletonMB<GameManager>.Instance.LockGameplay = true;
                        rotateAnimation.WaitForAnimation(() =>
                        {
                            EndCrossAnimation(rotateAnimation);
                            SingletonMB<GameManager>.Instance.LockGameplay = false;
                        });
                    }
                }
            }
        }

        private void EndCrossAnimation(gzEffect animation)
        {
            if (animation)
                GameObject.Destroy(animation.gameObject);

            if (CrossDown)
                CrossDown.SetActive(false);

            if (CrossUp)
                CrossUp.SetActive(true);

            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
            {
                if (ArrowClockwise)
                    ArrowClockwise.SetActive(true);

                if (ArrowCounterClockwise)
                    ArrowCounterClockwise.SetActive(true);
            }
        }

        private void ShowCrossDownAnimation()
        {
            if (CrossUp && CrossDownAnimation)
            {
                var downAnimation = gzEffect.InstantiateEffect(CrossDownAnimation, CrossUp.transform.parent, false, false);
                CrossUp.SetActive(false);
                if (downAnimation)
                {
                    SingletonMB<GameManager>.Instance.LockGameplay = true;
                    downAnimation.WaitForAnimation(() =>
                    {
                        // The drop is chained straight into a raise, which receives the drop
                        // effect so it can destroy it.
                        ShowCrossUpAnimation(downAnimation);
                        SingletonMB<GameManager>.Instance.LockGameplay = false;
                    });
                }
            }
        }
		
        private void ShowCrossUpAnimation(gzEffect downAnimation)
        {
            if (downAnimation)
                GameObject.Destroy(downAnimation.gameObject);

            if (CrossUp && CrossUpAnimation)
            {
                var upAnimation = gzEffect.InstantiateEffect(CrossUpAnimation, CrossUp.transform.parent, false, false);
                if (upAnimation)
                {
                    SingletonMB<GameManager>.Instance.LockGameplay = true;
                    upAnimation.WaitForAnimation(() =>
                    {
                        EndCrossAnimation(upAnimation);
                        // Marks the cross as raised once the raise effect completes.
                        IsCrossUp = true;
                        SingletonMB<GameManager>.Instance.LockGameplay = false;
                    });
                }
            }
        }
    }
}
