/*
 * Groups the Animator, ParticleSystem, DOTweenAnimation, UITweener and SoundComponent found on one
 * GameObject, so they can be started, stopped, polled and destroyed together. InitializeVariables
 * caches these components. It runs from InstantiateEffect, from Start, and from ApplyForObject,
 * which copies the whole set onto another object through reflection. CheckAnimation polls
 * IsAnimationsComplete every frame and then runs one callback. Callers reach it through
 * WaitForAnimation or WaitForAnimationContinues. Keyframe events call OnEvent, which forwards to
 * OnAnimationEvent subscribers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

using DG.Tweening;

namespace PRIRATIX
{   
    public class gzEffect : MonoBehaviour
    {
        public Transform place;

        private bool bInitialized;
        private Animator animator;
        private ParticleSystem particle;
        private SoundComponent soundComponent;
        private List<DOTweenAnimation> dotween_animations = new List<DOTweenAnimation>();
        private List<UITweener> uitween_animations = new List<UITweener>();

        //o, particle(이펙트 터진후 수명이 다해 사라진상태서도 in active)와 animation(animator out of frame)이 모두 끝났자 확인하는 함수
        private System.Collections.IEnumerator CheckAnimation(AnimationDelegate dlg)
        {
            // Skips one frame before the first check, so components started in the same frame have
            // a chance to update before they are polled.
            yield return 0;

            // With none of the cached components present, the callback runs after that single
            // frame.
            if (animator || particle || dotween_animations.Count > 0 || uitween_animations.Count > 0)
            {
                while (true)
                {
                    if (true == this.IsAnimationsComplete())
                        break;

                    yield return 0;
                }
            }

            //애니메이션이 끝나면 아래 처리(매개변수 있으면 매개변수 델리게이트 있으면 멤버로 등록한 델리게이트
            if (null != dlg)
                dlg();
            else if (null != this.OnAnimationComplete)
                this.OnAnimationComplete();
        }

        //불려지는(coroutine) 클라쪽, 애니메이션 완료 후 뭔가 처리할 때 콜백함수의 타입
        public delegate void AnimationDelegate();

        //불려지는(coroutine) 클라쪽, 멤버로 등록할 델리게이트의 형태
        public event AnimationDelegate OnAnimationComplete;
        public event AnimationDelegate OnAnimationEvent;

        //불려지는(coroutine) 클라쪽, 메서드
        public Coroutine WaitForAnimation(AnimationDelegate dlg = null)
        {
            return StartCoroutine(CheckAnimation(dlg));
            //CheckAnimation(AnimationDelegate dlg)라는 메서드에 dlg 델리게이트 대리자를 등록한다

        }

        //불려지는(coroutine) 클라쪽, 메서드
        public void WaitForAnimationContinues(AnimationDelegate dlg)
        {
            // Hands the completion check to CoroutineManager instead of this component's own
            // StartCoroutine.
            CoroutineManager.Instance.AddCoroutine(this, CheckAnimation(dlg));
            //CheckAnimation(AnimationDelegate dlg)라는 메서드에 dlg 델리게이트 대리자를 등록한다

        }
        //애니메이션의 키 프레임에 OnEvent()를 call하는 애니메이션 이벤들를 추가하면 불려지는 클라 쪽에서 델러게이트 대리자를 등록한다
        public void OnEvent()
        {
            if (null != this.OnAnimationEvent)
                this.OnAnimationEvent();
        }

        public void SetTrigger(int id)
        {
            if (animator)
                animator.SetTrigger(id);
        }


        public void SetFloat(int hash, float value)
        {
            if (animator)
                animator.SetFloat(hash, value);
        }


        /// <summary>
        /// With bSetPosition, the copy spawns at the parent's position and rotation and is then
        /// parented, keeping that world pose. Otherwise the prefab's own transform is kept, and
        /// bWorldPositionStays decides whether its world or local values survive the parenting. The
        /// new effect is activated and its caches filled before it returns, so Start later has
        /// nothing left to search for.
        /// </summary>
        public static gzEffect InstantiateEffect(gzEffect effect_prefub, Transform parent, bool bSetPosition = false, bool bWorldPositionStays = true)
        {
            gzEffect fx;
            if (bSetPosition)
            {
                fx = (Instantiate(effect_prefub, parent.position, parent.rotation) as gzEffect);
                fx.transform.parent = parent;
            }
            else
            {
                fx = (Instantiate(effect_prefub) as gzEffect);
                fx.transform.SetParent(parent, bWorldPositionStays);
            }
            
            fx.gameObject.SetActive(true);
            fx.InitializeVariables();

            return fx;
        }

        /// <summary>
        /// Destroys only the cached components and this gzEffect, and leaves the GameObject itself
        /// in place.
        /// </summary>
        public void DestroyAll()
        {
            if (animator != null)
                Destroy(animator);

            if (particle != null)
                Destroy(particle);

            if (dotween_animations.Count > 0)
            {
                foreach (DOTweenAnimation anim in dotween_animations)
                {
                    Destroy(anim);
                }
            }

            if (uitween_animations.Count > 0)
            {
                foreach (UITweener anim in uitween_animations)
                {
                    Destroy(anim);
                }
            }

            if (soundComponent != null)
            {
                Destroy(soundComponent);
            }

            Destroy(this);
        }

        /// <summary>
        /// Rebuilds this effect's caches, adds a gzEffect and a copy of each cached component to
        /// dstObject, and returns the new gzEffect with its own caches rebuilt from dstObject.
        /// </summary>
        public gzEffect ApplyForObject(GameObject dstObject)
        {

            InitializeVariables(true);

            // Copying public properties also copies the writable name property, which renames the
            // target GameObject. The saved name is put back afterwards.
            string name = dstObject.name;

            Component ani = null;

            PRIRATIX.gzEffect copiedObjcetComponent = (gzEffect)dstObject.AddComponent<gzEffect>();
            CopyComponent(copiedObjcetComponent, this);

            if (animator)
            {
                ani = dstObject.AddComponent(animator.GetType());
                CopyComponent(ani, animator);
            }

            if (particle)
            {
                ani = dstObject.AddComponent(particle.GetType());
                CopyComponent(ani, particle);
            }

            foreach (DOTweenAnimation anim in dotween_animations)
            {
                ani = dstObject.AddComponent(anim.GetType());
                CopyComponent(ani, anim);

                // The copied tween is rewound, including its delay, and killed without completion
                // callbacks. When the copied settings are valid, a new tween is then created and
                // played.
                DOTweenAnimation dotweenAnim = ani as DOTweenAnimation;
                if (dotweenAnim != null)
                {
                    //--- 동적으로 생성되어서 애니메이션이 꼬여서 실행되는 것 방지 ---
                    dotweenAnim.tween.Rewind(true);
                    dotweenAnim.tween.Kill(false);

                    if (dotweenAnim.isValid)
                    {
                        dotweenAnim.CreateTween();
                        dotweenAnim.tween.Play();
                    }
                }
            }

            foreach (UITweener anim in uitween_animations)
            {
                ani = dstObject.AddComponent(anim.GetType());
                CopyComponent(ani, anim);
            }

            if (soundComponent)
            {
                ani = dstObject.AddComponent(soundComponent.GetType());
                CopyComponent(ani, soundComponent);
            }

            dstObject.name = name;
            // Private cache fields are not copied, because GetFields returns only public fields.
            // The reset makes the new component look up dstObject's own components.
            copiedObjcetComponent.InitializeVariables(true);

            return copiedObjcetComponent;
        }



        /// <summary>
        /// Copies every writable public property and every public field from src to dest by
        /// reflection. Any member that throws is skipped without notice, so a copy can be partial.
        /// </summary>
        private static void CopyComponent(Component dest, Component src)
        {

            PropertyInfo[] propInfoList = src.GetType().GetProperties();
            foreach (PropertyInfo propInfo in propInfoList)
            {
                if (true == propInfo.CanWrite)
                {
                    try
                    {
                        propInfo.SetValue(dest, (propInfo.GetValue(src, null)), null);
                    }
                    catch
                    {

                    }
                }
            }

            FieldInfo[] fieldInfoList = src.GetType().GetFields();
            foreach (FieldInfo fieldInfo in fieldInfoList)
            {
                try
                {
                    fieldInfo.SetValue(dest, fieldInfo.GetValue(src));
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// Without reset, only empty caches are searched, so repeated calls add no duplicates. With
        /// reset, every cache is replaced by what the GameObject holds now.
        /// </summary>
        public void InitializeVariables(bool reset = false)
        {
           
            if (!animator || reset) animator = GetComponent<Animator>();
            if (!particle || reset) particle = GetComponent<ParticleSystem>();

            if (dotween_animations.Count == 0 || reset)
            {
                if (reset)
                    dotween_animations.Clear();
                dotween_animations.AddRange( GetComponents<DOTweenAnimation>());
            }

            if (uitween_animations.Count == 0 || reset)
            {
                if (reset)
                    uitween_animations.Clear();
                uitween_animations.AddRange( GetComponents<UITweener>());
            }

            if (!soundComponent || reset) soundComponent = GetComponent<SoundComponent>();
        }

        /// <summary>
        /// Skips the lookup once the effect has been initialized. Even without that check,
        /// InitializeVariables would only fill caches that are still empty.
        /// </summary>
        private void Start()
        {
            if(false == bInitialized)
                InitializeVariables();

            bInitialized = true;
        }

        /// <summary>
        /// Reports true only when layer 0 of the animator has reached normalizedTime 0.99999, no
        /// particle is still alive, every valid DOTween tween is complete, and no UITweener is
        /// active and enabled.
        /// </summary>
        public bool IsAnimationsComplete()
        {
            bool isAnimationFinish = true;

            if (animator)
            {
                // For example, a state at normalizedTime 0.5 counts as still playing, while 1.0
                // counts as finished.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99999f)
                    isAnimationFinish = false;
            }


            // IsAlive stays true while emitted particles live, even after emission has stopped.
            if (particle && particle.IsAlive())
            {
                isAnimationFinish = false;
            }

            foreach (DOTweenAnimation anim in dotween_animations)
            {
                if (true == anim.isValid && anim.tween != null)
                {
                    if (false == anim.tween.IsComplete())
                    {
                        isAnimationFinish = false;
                        break;
                    }
                }
            }
	

            // An enabled UITweener always counts as still running, so it counts as finished only
            // once it is disabled or inactive.
            foreach (UITweener anim in uitween_animations)
            {
                if (anim && anim.isActiveAndEnabled)
                {
                    isAnimationFinish = false;
                    break;
                }
                    
            }

            if (isAnimationFinish)
                return true;

            return false;
        }

        /// <summary>
        /// Skips DOTween entries without a valid tween. Restart(true) replays a tween from the
        /// start, including its delay.
        /// </summary>
        public void StartEffect()
        {
            if (this.animator)
            {
                this.animator.enabled = true;
            }

            if (this.particle)
            {
                this.particle.Play();
            }

            if (this.dotween_animations.Count > 0)
            {
                foreach (DOTweenAnimation anim in this.dotween_animations)
                {
                    if (anim.isValid && anim.tween != null)
                    {
                        anim.enabled = true;
                        anim.tween.Restart(true);
                    }
                }
            }

            if (uitween_animations.Count > 0)
            {
                foreach (UITweener anim in uitween_animations)
                {
                    anim.enabled = true;
                    anim.PlayForward();
               }
            }

        }

        /// <summary>
        /// Particle Stop halts emission, and particles already alive keep playing until they
        /// expire, so IsAnimationsComplete can stay false for a while.
        /// </summary>
        public void StopEffect()
        {
            if (this.animator)
            {
                this.animator.enabled = false;
            }

            if (this.particle)
            {
                this.particle.Stop();
            }

            if (this.dotween_animations.Count > 0)
            {
                foreach (DOTweenAnimation anim in this.dotween_animations)
                {
                    if (anim && anim.isValid)
                    {
                        anim.enabled = false;
                    }
                }
            }

            if (uitween_animations.Count > 0)
            {
                foreach (UITweener anim in uitween_animations)
                {
                    if (anim)
                    {
                        anim.enabled = false;
                    }
                }
            }
        }

        public void SetAnimatiorController(RuntimeAnimatorController animController)
        {
            if (animator)
            {
                animator.runtimeAnimatorController = animController;
            }
        }
    }
}
