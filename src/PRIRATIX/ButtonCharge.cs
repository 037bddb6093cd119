/*
 * Drives a button through a repeating cycle: Click plays its animations, Disable passes straight
 * on to Charge, Charge stretches a sprite animation over ChargeTimeInSeconds, and Enable shows a
 * random idle set. Enable is the only state in which the UIButton is enabled. Every change goes
 * through SetState, which schedules the next timed transition, swaps the visible object groups and
 * sets the button. When SaveState is set, progress goes to Profile on disable or when a menu
 * starts loading. Initialize restores it on Start and after a menu load, and a saved charge
 * resumes at its frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace PRIRATIX
{
    public class ButtonCharge : ButtonBase
    {
        [Serializable]
        public class IdleAnimation
        {
            public List<GameObject> Animations = new List<GameObject>();
        };
        public enum ButtonChargeStates
        {
            None,
            Disable,
            Charge,
            Enable,
            Click
        }
        /// <summary>
        /// Chooses the first state only when no saved state is loaded: Disable, which goes on to
        /// charging, or Enable.
        /// </summary>
        public bool DisableAtStart;
        [Tooltip("Сохранять состояние в профиль.")]
        public bool SaveState = true;
        [Tooltip("Сохранять состояние отдельно для каждого игрового уровня, иначе - 1 сохранение для все уровней.")]
        public bool SaveForCurrentLevel;

        /// <summary>
        /// Each list is visible in one state: StatesOffStatic in Disable, StatesOnStatic in Enable,
        /// ChargeAnimations in Charge and ClickAnimations in Click. The chosen idle set is also
        /// shown in Enable.
        /// </summary>
        public List<GameObject> StatesOffStatic = new List<GameObject>();
        public List<GameObject> StatesOnStatic = new List<GameObject>();
        public List<IdleAnimation> IdleAnimations = new List<IdleAnimation>();
        public List<GameObject> ChargeAnimations = new List<GameObject>();
        public List<GameObject> ClickAnimations = new List<GameObject>();
        /// <summary>
        /// The whole charge length; it also sets the seconds per frame of the charge animations.
        /// </summary>
        public int ChargeTimeInSeconds = 30;

        ButtonChargeStates CurrentState = ButtonChargeStates.None;

        /// <summary>
        /// Picked at random on each Enable; UpdateStates shows only this set.
        /// </summary>
        IdleAnimation CurrentIdleAnimation;

        /// <summary>
        /// Initialize sets this when the saved state was Charge. The next Charge reads it to resume
        /// the saved frames and then clears it, so later charges start at frame zero.
        /// </summary>
        bool bChargeStateLoaded;

        string _SceneName = null;
        /// <summary>
        /// The key scope for all Profile reads and writes, computed once and cached until
        /// MenuLoaded clears it. Without SaveForCurrentLevel it is the loaded menu's name, or else
        /// the scene holding this object. With it, it is the scene of the current level root, or
        /// "Unknown" when no level is running.
        /// </summary>
        protected string SceneName
        {
            get
            {
                if (_SceneName == null)
                {
                    if (!SaveForCurrentLevel)
                    {
                        if (SingletonMB<Adv.advGameplayMenuManager>.Instance.GetMenuComparer())
                        {
                            _SceneName = SingletonMB<Adv.advGameplayMenuManager>.Instance.GetMenuComparer().GetLoadMenuName();
                        }
                        if (_SceneName == null)
                        {
                            _SceneName = SceneManager.GetSceneName(transform);
                        }
                    }
                    else
                    {
                        RootObject pLevel = SingletonMB<GameManager>.Instance.GetCurrentLevel();
                        if (pLevel)
                        {
                            _SceneName = SceneManager.GetSceneName(pLevel.transform);
                        }
                        else
                        {
                            _SceneName = "Unknown";
                        }
                    }
                }
                return _SceneName;
            }
        }

        protected void OnEnable()
        {
            base.OnEnable();
            MenuComparer.OnMenuLoaded += MenuLoaded;
            MenuComparer.OnMenuStartLoad += MenuStartLoad;
        }

        /// <summary>
        /// Saving here keeps progress when the object is switched off or destroyed, since Unity
        /// calls OnDisable before OnDestroy.
        /// </summary>
        protected void OnDisable()
        {
            if (SaveState)
            {
                Save();
            }
            base.OnDisable();
            MenuComparer.OnMenuLoaded -= MenuLoaded;
            MenuComparer.OnMenuStartLoad -= MenuStartLoad;
        }

        /// <summary>
        /// Saves while SceneName still holds the old cached key, before MenuLoaded clears it for
        /// the new menu.
        /// </summary>
        void MenuStartLoad()
        {
            if (SingletonMB<Adv.advGameplayMenuManager>.Instance.GetMenuComparer() == null)
            {
                return;
            }

            if (SaveState)
            {
                Save();
            }
        }
        void MenuLoaded()
        {
            if (SingletonMB<Adv.advGameplayMenuManager>.Instance.GetMenuComparer() == null)
            {
                return;
            }

            if (!isActiveAndEnabled)
            {
                return;
            }

            _SceneName = null;
            Initialize();
        }
        protected new void Start()
        {
            Initialize();
            gzApplication.OnGamePaused += OnGamePaused;
            base.Start();
        }

        protected void OnDestroy()
        {
            gzApplication.OnGamePaused -= OnGamePaused;
            base.OnDestroy();
            if (SingletonMB<CoroutineManager>.Instance)
            {
                SingletonMB<CoroutineManager>.Instance.StopClassCoroutines(this);
            }
        }

        /// <summary>
        /// Acts only during Charge. The charge animations stop advancing while paused, and the
        /// countdown in WaitAndSetState halts too, so the frame and the remaining time stay in
        /// step.
        /// </summary>
        void OnGamePaused(bool bPause)
        {
            if (CurrentState == ButtonChargeStates.Charge)
            {
                foreach (GameObject obj in ChargeAnimations)
                {
                    UISpriteAnimation_CustomRate uiAnim = obj.GetComponent<UISpriteAnimation_CustomRate>();
                    if (uiAnim != null)
                    {
                        uiAnim.enabled = !bPause;
                    }
                }
            }
        }

        public virtual void Initialize()
        {
            // Stops the pending transitions and idle restarts of the previous state, so none of
            // them fires after the reload.
            StopAllCoroutines();
            SingletonMB<CoroutineManager>.Instance.StopClassCoroutines(this);

            ButtonChargeStates LoadState = ButtonChargeStates.None;
            if (SaveState)
            {
                if (Profile.IsLocalVarExist(name + "_BtnChargeState", SceneName))
                {
                    LoadState = (ButtonChargeStates)Profile.LoadLocalVar<int>(name + "_BtnChargeState", SceneName);
                    // A saved Click resumes as Disable, which goes straight on to charging from
                    // frame zero instead of replaying the click.
                    if (LoadState == ButtonChargeStates.Click)
                    {
                        LoadState = ButtonChargeStates.Disable;
                    }
                    else if (LoadState == ButtonChargeStates.Charge)
                    {
                        bChargeStateLoaded = true;
                    }
                }
            }
            if (LoadState == ButtonChargeStates.None)
            {
                LoadState = DisableAtStart ? ButtonChargeStates.Disable : ButtonChargeStates.Enable;
            }
            SetState(LoadState);
        }

        protected void SetState(ButtonChargeStates state)
        {
            // Order matters: OnStateChanged reads CurrentState and picks CurrentIdleAnimation
            // before UpdateStates uses it to show the idle set.
            CurrentState = state;
            OnStateChanged();
            UpdateStates();
            SetButtonEnable(CurrentState == ButtonChargeStates.Enable);
        }

        /// <summary>
        /// Each group is shown only in its own state. The group of the state just left is hidden
        /// one frame later through DelayedHideState, not at once, so old and new visuals overlap
        /// for a frame. That group is Disable's before Charge, Enable's before Click, Charge's
        /// before Enable and Click's before Disable.
        /// </summary>
        void UpdateStates()
        {
            foreach (GameObject obj in StatesOffStatic)
            {
                if (CurrentState == ButtonChargeStates.Charge)
                {
                    SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, DelayedHideState(obj));
                }
                else
                {
                    obj.SetActive(CurrentState == ButtonChargeStates.Disable);
                }
            }
            foreach (GameObject obj in StatesOnStatic)
            {
                if (CurrentState == ButtonChargeStates.Click)
                {
                    SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, DelayedHideState(obj));
                }
                else
                {
                    obj.SetActive(CurrentState == ButtonChargeStates.Enable);
                }
            }
            foreach (GameObject obj in ChargeAnimations)
            {
                if (CurrentState == ButtonChargeStates.Enable)
                {
                    SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, DelayedHideState(obj));
                }
                else
                {
                    obj.SetActive(CurrentState == ButtonChargeStates.Charge);
                }
            }
            foreach (GameObject obj in ClickAnimations)
            {
                if (CurrentState == ButtonChargeStates.Disable)
                {
                    SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, DelayedHideState(obj));
                }
                else
                {
                    obj.SetActive(CurrentState == ButtonChargeStates.Click);
                }
            }
            foreach (IdleAnimation list in IdleAnimations)
            {
                foreach (GameObject obj in list.Animations)
                {
                    // On Click, the idle set that was playing is hidden one frame late; other idle
                    // sets are hidden at once.
                    if (CurrentState == ButtonChargeStates.Click && list == CurrentIdleAnimation)
                    {
                        SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, DelayedHideState(obj));
                    }
                    else
                    {
                        obj.SetActive(CurrentState == ButtonChargeStates.Enable && list == CurrentIdleAnimation);
                    }
                }
            }
        }

        IEnumerator DelayedHideState(GameObject state)
        {
            yield return null;
            state.SetActive(false);
        }

        void OnStateChanged()
        {
            // Each state schedules the next one. Click goes to Disable after the click animations,
            // Disable goes to Charge at the end of the frame, and Charge goes to Enable after the
            // charge time. Enable waits for a click.
            if (CurrentState == ButtonChargeStates.Click)
            {
                float maxWait = -1f;
                foreach (GameObject obj in ClickAnimations)
                {
                    UISpriteAnimation uiAnim = obj.GetComponent<UISpriteAnimation>();
                    if (uiAnim != null)
                    {
                        uiAnim.RebuildSpriteList();
                        // The length in seconds is frames over fps; for example, 12 frames at 24
                        // fps gives 0.5 s. Zero fps gives 0, which is skipped.
                        float animTime = (uiAnim.framesPerSecond == 0) ? 0 : (uiAnim.frames / (float)uiAnim.framesPerSecond);
                        if (animTime > 0 && animTime > maxWait)
                        {
                            maxWait = animTime;
                        }
                        uiAnim.ResetToBeginning();
                    }
                }
                // If no animation has a positive length, maxWait stays -1 and WaitAndSetState
                // switches at the end of the frame.
                SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, WaitAndSetState(ButtonChargeStates.Disable, maxWait));
            }
            else if (CurrentState == ButtonChargeStates.Disable)
            {
                SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, WaitAndSetState(ButtonChargeStates.Charge, -1));
            }
            else if (CurrentState == ButtonChargeStates.Charge)
            {
                float waitTime = (float)ChargeTimeInSeconds;
                foreach (GameObject obj in ChargeAnimations)
                {
                    UISpriteAnimation_CustomRate uiAnim = obj.GetComponent<UISpriteAnimation_CustomRate>();
                    if (uiAnim != null)
                    {
                        uiAnim.RebuildSpriteList();
                        // Seconds per frame across frames - 1 steps, since the first frame shows
                        // at once; 30 s over 11 frames gives 3 s per step. A single frame gives
                        // rate 0, which Update treats as stopped.
                        uiAnim.rate = (uiAnim.frames - 1 > 0) ? (float)ChargeTimeInSeconds / (float)(uiAnim.frames - 1) : 0;
                        uiAnim.loop = false;
                        uiAnim.ResetToBegin();

                        if (bChargeStateLoaded)
                        {
                            int frame = 0;
                            if (Profile.IsLocalVarExist(obj.name + "_ChargeFrame", SceneName))
                            {
                                frame = Profile.LoadLocalVar<int>(obj.name + "_ChargeFrame", SceneName);
                            }
                            // The saved frame is clamped to the last frame; with no saved value
                            // the animation starts at frame 0.
                            uiAnim.SetCurrentFrame(Mathf.Min(uiAnim.frames - 1, frame));
                            // Shortens the wait by the share already charged: 30 s at frame 5 of
                            // 10 leaves 15 s. Each animation reckons from the whole charge time.
                            waitTime = (float)ChargeTimeInSeconds - ((uiAnim.frames > 0) ? ((float)ChargeTimeInSeconds * frame / uiAnim.frames) : 0);
                        }
                    }
                }
                bChargeStateLoaded = false;
                SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, WaitAndSetState(ButtonChargeStates.Enable, waitTime));
            }
            else if (CurrentState == ButtonChargeStates.Enable && IdleAnimations.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so any index from 0 to
                // Count - 1 can come up.
                CurrentIdleAnimation = IdleAnimations[UnityEngine.Random.Range(0, IdleAnimations.Count)];

                foreach (GameObject obj in CurrentIdleAnimation.Animations)
                {
                    UISpriteAnimation uiAnim = obj.GetComponent<UISpriteAnimation>();
                    if (uiAnim != null)
                    {
                        uiAnim.RebuildSpriteList();
                        uiAnim.ResetToBeginning();
                        if (!uiAnim.loop)
                        {
                            // Non-looping sets replay after their length plus a random pause of 0
                            // to 30 s; looping ones run on by themselves.
                            float waitTime = (uiAnim.framesPerSecond > 0) ? (uiAnim.frames / (float)uiAnim.framesPerSecond) : 0;
                            waitTime += UnityEngine.Random.Range(0.0f, 30.0f);
                            SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, WaitAndRestartAnim(uiAnim, waitTime));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits for the end of the current frame. It then counts waitTime down by scaled frame
        /// time, one frame per step and only while the game is not paused. A waitTime of zero or
        /// less skips the countdown, so -1 changes state right after that frame.
        /// </summary>
        IEnumerator WaitAndSetState(ButtonChargeStates state, float waitTime)
        {
            yield return new WaitForEndOfFrame();
            if (waitTime > 0)
            {
                float counter = waitTime;
                while (counter > 0)
                {
                    if (!gzApplication.IsPaused)
                    {
                        counter -= Time.deltaTime;
                    }
                    yield return null;
                }
            }
            SetState(state);
        }

        /// <summary>
        /// Uses the same pause-aware countdown, then restarts the animation and schedules itself
        /// again with a new random pause. It repeats while the animation exists; Initialize,
        /// OnClick and OnDestroy call StopClassCoroutines for this component.
        /// </summary>
        IEnumerator WaitAndRestartAnim(UISpriteAnimation anim, float waitTime)
        {
            yield return new WaitForEndOfFrame();
            if (waitTime > 0)
            {
                float counter = waitTime;
                while (counter > 0)
                {
                    if (!gzApplication.IsPaused)
                    {
                        counter -= Time.deltaTime;
                    }
                    yield return null;
                }
            }
            if (anim != null)
            {
                anim.RebuildSpriteList();
                anim.ResetToBeginning();
                float nextWaitTime = (anim.framesPerSecond > 0) ? (anim.frames / (float)anim.framesPerSecond) : 0;
                nextWaitTime += UnityEngine.Random.Range(0.0f, 30.0f);
                SingletonMB<CoroutineManager>.Instance.AddCoroutine(this, WaitAndRestartAnim(anim, nextWaitTime));
            }
        }

        /// <summary>
        /// Touches only the first UIButton and not the key binding, unlike the base
        /// SetButtonEnabled.
        /// </summary>
        void SetButtonEnable(bool isEnable)
        {
            UIButton button = GetComponent<UIButton>();
            if (button != null)
            {
                button.isEnabled = isEnable;
            }
        }

        /// <summary>
        /// Reached only through Click, which first checks IsButtonEnabled. Pending idle restarts
        /// and transitions are stopped before the switch to Click.
        /// </summary>
        protected override void OnClick()
        {
            StopAllCoroutines();
            SingletonMB<CoroutineManager>.Instance.StopClassCoroutines(this);
            SetState(ButtonChargeStates.Click);
        }

        protected virtual void Save()
        {
            Profile.SaveLocalVar<int>(name + "_BtnChargeState", (int)CurrentState, SceneName);

            if (CurrentState == ButtonChargeStates.Charge)
            {
                int frame = 0;
                // Each charge animation's frame is saved under its own object name. An object
                // without UISpriteAnimation_CustomRate stores the previous object's frame, or 0 if
                // it is the first.
                foreach (GameObject obj in ChargeAnimations)
                {
                    UISpriteAnimation_CustomRate uiAnim = obj.GetComponent<UISpriteAnimation_CustomRate>();
                    if (uiAnim != null)
                    {
                        frame = uiAnim.GetCurrentFrame();
                    }
                    Profile.SaveLocalVar<int>(obj.name + "_ChargeFrame", frame, SceneName);
                }
            }
        }
    }

}
/// <summary>
/// An NGUI sprite animation that steps frames at a fixed number of seconds per frame (rate) instead
/// of framesPerSecond. It also lets ButtonCharge read and set the current frame.
/// </summary>
public class UISpriteAnimation_CustomRate : UISpriteAnimation
{
    public float rate = 0.0333f;

    public void ResetToBegin()
    {
        // Clears the leftover time, so the first step after a reset waits a full rate.
        mDelta = 0f;
        ResetToBeginning();
    }
    public void SetCurrentFrame(int frameIndex)
    {
        // Ignored while the animation is inactive or the index is out of range.
        if (mActive && frameIndex >= 0 && frameIndex < mSpriteNames.Count)
        {
            mIndex = frameIndex;
            mSprite.spriteName = mSpriteNames[mIndex];
            if (mSnap) mSprite.MakePixelPerfect();
        }
    }
    public int GetCurrentFrame()
    {
        return mIndex;
    }

    protected override void Update()
    {
        if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && rate > 0f)
        {
            mDelta += Time.deltaTime;
            if (rate < mDelta)
            {
                // Keeps the leftover time; a rate of 3 s with 3.1 s accumulated leaves 0.1 s. At
                // most one frame advances per Update.
                mDelta = (rate > 0f) ? mDelta - rate : 0f;

                // Past the last frame the index wraps to 0. A non-looping animation then stops
                // without changing the sprite, so its last frame stays visible while
                // GetCurrentFrame returns 0.
                if (++mIndex >= mSpriteNames.Count)
                {
                    mIndex = 0;
                    mActive = mLoop;
                }

                if (mActive)
                {
                    mSprite.spriteName = mSpriteNames[mIndex];
                    if (mSnap) mSprite.MakePixelPerfect();
                }
            }
        }
    }
}
