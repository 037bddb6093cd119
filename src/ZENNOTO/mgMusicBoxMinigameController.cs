/*
 * Implements a repeat-the-sequence music box whose items are figures with three animated phases.
 * mgMusicBoxItem tracks its phase in current_state: 1 gets up, 2 turns when clicked or simulated,
 * and 3 plays the win close. Each play call sets the phase and starts WaitCorutine, which swaps
 * static objects for animation objects after the delay. On completion, by effect callback or by
 * timer, CheckAnimationComplete swaps them back and raises OnAnimationComplete for phases 2 and 3.
 * The controller raises the figures on activation, lengthens the sequence round by round, updates
 * a numbered counter and plays the win and skip sequences.
 */
using UnityEngine;
using System.Collections;
using Minigames;
using PRIRATIX;


namespace ZENNOTO
{
    public class mgMusicBoxItem : mgRepeatSequenceItem
    {
        public GameObject begin_state;
        public GameObject close_state;
        public GameObject active_state;
        public GameObject begin_state_animation;
        public GameObject close_state_animation;
        public GameObject active_state_animation;

        /// <summary>
        /// Holds 0 until a play call, then 1 for get-up, 2 for turn or 3 for win. The completion
        /// handlers read it when they finish, not when the animation started.
        /// </summary>
        int current_state;

        public delegate void AnimationBegin(mgMusicBoxItem obj);
        public delegate void AnimationComplete(mgMusicBoxItem obj);

        public event AnimationComplete OnAnimationComplete;

        public override void Initialize()
        {
            // Shows only the begin pose and hides every animation object, so the item can get up
            // again from scratch.
            begin_state.SetActive(true);
            close_state.SetActive(false);
            active_state.SetActive(false);
            begin_state_animation.SetActive(false);
            close_state_animation.SetActive(false);
            active_state_animation.SetActive(false);
        }

        public void playGetUpAnimation(float delay)
        {
            current_state = 1;
            // Clicks stay off during the get-up, and the phase 1 completion turns them back on.
            active_state.GetComponent<ClickableObject>().enabled = false;
            
            StartCoroutine(WaitCorutine(delay, current_state));
        }

        public void playTurnAnimation(float delay)
        {
            current_state = 2;
            // Gameplay is held for one second while the turn plays.
            SingletonMB<GameManager>.Instance.LockGameplayForAWhile(1.0f);
            StartCoroutine(WaitCorutine(delay, current_state));
        }

        public void playWinAnimation(float delay)
        {
            // The active pose is shown at once. After the delay, WaitCorutine hides it and plays
            // the close animation.
            begin_state.SetActive(false);
            close_state.SetActive(false);
            active_state.SetActive(true);
            begin_state_animation.SetActive(false);
            close_state_animation.SetActive(false);
            active_state_animation.SetActive(false);


            current_state = 3;
            StartCoroutine(WaitCorutine(delay, current_state));
        }

        public virtual bool ClicktHandler(ClickableObject obj)
        {
            // A disabled item still returns true but neither animates nor tells the controller.
            if (!isItemEnabled)
                return true;
            playTurnAnimation(0.0f);
            controller.OnClick(this);
            isClicked = true;
            return true;
        }

        public override void SimulateClick()
        {
            // Plays the turn without notifying the controller or marking the item as clicked.
            playTurnAnimation(0.0f);
        }

        public override void Reset()
        {
            // Finishes whatever phase is current at once; in phase 2, for example, the active pose
            // returns and OnAnimationComplete fires.
            CheckAnimationComplete();
        }

        IEnumerator WaitCorutine(float delay, int state)
        {
            yield return new WaitForSeconds(delay);
            // Branches on the phase passed when the coroutine started, while completion later
            // reads current_state.
            switch (state)
            {
                case 1:
                    begin_state.SetActive(false);
                    begin_state_animation.SetActive(true);
                    begin_state_animation.GetComponent<gzEffect>().WaitForAnimation(CheckAnimationComplete);
                    break;
                case 2:
                    active_state.SetActive(false);
                    active_state_animation.SetActive(true);
                    // Without a sprite animator, the completion waits a full second with no trim.
                    float duration = 1f;
                    tk2dSpriteAnimator anim = active_state_animation.GetComponentInChildren<tk2dSpriteAnimator>();
                    if (anim)
                    {
                        anim.StopAndResetFrame();
                        anim.Play();
                        if (anim.DefaultClip.fps > 0)
                        {
                            // fps is a float, so 12 frames at 24 fps gives 0.5 s, or 0.45 s after
                            // the 0.05 s trim. A non-positive fps leaves 1 s, trimmed to 0.95 s.
                            duration = (anim.DefaultClip.frames.Length / anim.DefaultClip.fps);
                        }
                        duration -= 0.05f;
                    }
                    StartCoroutine(CheckAnimationComplete(duration));
                    break;
                case 3:
                    active_state.SetActive(false);
                    active_state_animation.SetActive(false);
                    close_state.SetActive(false);
                    close_state_animation.SetActive(true);
                    close_state_animation.GetComponent<gzEffect>().WaitForAnimation(CheckAnimationComplete);
                    break;
            }
        }

        /// <summary>
        /// Same branches as the timed overload below. Case 1 keeps ClicktHandler subscribed only
        /// once, however often the get-up runs.
        /// </summary>
        void CheckAnimationComplete()
        {
            switch(current_state)
            {
                case 1:
                    begin_state_animation.SetActive(false);
                    active_state.SetActive(true);
                    active_state.GetComponent<ClickableObject>().enabled = true;
                    active_state.GetComponent<ClickableObject>().OnClick -= ClicktHandler;
                    active_state.GetComponent<ClickableObject>().OnClick += ClicktHandler;
                    break;
                case 2:
                    active_state.SetActive(true);
                    active_state_animation.SetActive(false);
                    if (OnAnimationComplete != null)
                        OnAnimationComplete(this);
                    break;
                case 3:
                    close_state.SetActive(true);
                    close_state_animation.SetActive(false);
                    if (OnAnimationComplete != null)
                        OnAnimationComplete(this);
                    break;
            }
        }

        /// <summary>
        /// Used by the turn phase, whose end is timed from the clip length instead of an effect
        /// callback.
        /// </summary>
        IEnumerator CheckAnimationComplete(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            switch (current_state)
            {
                case 1:
                    begin_state_animation.SetActive(false);
                    active_state.SetActive(true);
                    active_state.GetComponent<ClickableObject>().enabled = true;
                    active_state.GetComponent<ClickableObject>().OnClick -= ClicktHandler;
                    active_state.GetComponent<ClickableObject>().OnClick += ClicktHandler;
                    break;
                case 2:
                    active_state.SetActive(true);
                    active_state_animation.SetActive(false);
                    if (OnAnimationComplete != null)
                        OnAnimationComplete(this);
                    break;
                case 3:
                    close_state.SetActive(true);
                    close_state_animation.SetActive(false);
                    if (OnAnimationComplete != null)
                        OnAnimationComplete(this);
                    break;
            }
        }
    }

    public class mgMusicBoxMinigameController : mgRepeateSequenceController
    {
        public GameObject cover_opened;
        public GameObject cover_closed;

        public GameObject counter;
        public gzEffect numberFadeinEffect;
        public gzEffect numberFadeoutEffect;

        /// <summary>
        /// With these defaults, rounds use 3, 4 and then 5 notes before the base win check runs.
        /// </summary>
        public int m_notes_start = 3;
        public int m_notes_end = 5;
        bool IsMinigameActive = false;

        public override void OnClick(mgRepeatSequenceItem item)
        {

        }

        void AnimationComplete(mgMusicBoxItem obj)
        {
        }

        protected override void CheckWinState()
        {
            // While m_max_notes exceeds m_notes.Count and fewer than m_notes_end notes are in use,
            // a new round starts with one more note. m_max_notes goes back to 1, the notes are
            // reshuffled, listening begins and the counter changes after 0.5 s. Once m_note_count
            // reaches m_notes_end, the base check decides.
            if (m_max_notes > m_notes.Count && m_note_count < m_notes_end)
            {
                m_note_count++;
                m_max_notes = 1;
                RandomizeNotes();
                BeginListen();
                StartCoroutine(DelayedSetCounterValue(m_note_count, 0.5f));
                return;
            }
            base.CheckWinState();
        }

        public override void SetMinigameActive(bool bActive)
        {
            // Reset on every call, before the base runs, so a reactivated game starts again at
            // m_notes_start notes.
            m_note_count = m_notes_start;
            base.SetMinigameActive(bActive);

            cover_closed.SetActive(!bActive);
            cover_opened.SetActive(bActive);
            if (bActive)
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    mgMusicBoxItem itm = m_items[i] as mgMusicBoxItem;
                    itm.OnAnimationComplete += AnimationComplete;
                    // Figures rise one after another, item i after 1 + 0.5i s, so the first three
                    // rise at 1.0, 1.5 and 2.0 s.
                    itm.playGetUpAnimation(1f + i * 0.5f);
                }
                m_time_to_next = 4f;
            }
            // Deactivation passes -1, which selects the counter child named close.
            StartCoroutine(DelayedSetCounterValue(bActive ? m_note_count : -1, 0f));
            IsMinigameActive = bActive;
        }

        /// <summary>
        /// Counter children are chosen by name: -1 shows close, 0 shows open, and any other value
        /// shows the child named with that number, e.g. 4 shows child 4.
        /// </summary>
        IEnumerator DelayedSetCounterValue(int value, float delay_in_sec)
        {
            yield return new WaitForSeconds(delay_in_sec);
            if (counter)
            {
                foreach (Transform child in counter.transform)
                {
                    bool bActivePrev = child.gameObject.activeSelf;
                    bool bActive = false;
                    if (value == -1)
                        bActive = child.name == "close";
                    else if (value == 0)
                        bActive = child.name == "open";
                    else
                        bActive = child.name == value.ToString();
                    // The target always fades in, even if it was already showing. Any other child
                    // that was visible fades out and is turned off one second later, leaving time
                    // for the fade.
                    if (bActive)
                    {
                        child.gameObject.SetActive(true);
                        CreateEffect(numberFadeinEffect, child.gameObject);
                    }
                    else if (bActivePrev)
                    {
                        CreateEffect(numberFadeoutEffect, child.gameObject);
                        StartCoroutine(DelayedUnActivObject(child.gameObject, 1f));
                    }
                }
            }
        }

        IEnumerator DelayedUnActivObject(GameObject dstObject, float delay_in_sec)
        {
            yield return new WaitForSeconds(delay_in_sec);
            dstObject.SetActive(false);
        }

        void CreateEffect(gzEffect srcEffectPrefab, GameObject dstObject)
        {
            // The effect instance acts as a template: its settings are applied to the counter
            // child and the instance is destroyed at once.
            gzEffect properties = gzEffect.InstantiateEffect(srcEffectPrefab, dstObject.transform, false, true);
            if (properties)
            {
                properties.ApplyForObject(dstObject);
                GameObject.Destroy(properties.gameObject);
            }
        }

        protected override YieldInstruction OnWin()
        {
            cover_closed.SetActive(false);
            cover_opened.SetActive(true);
            for (int i = 0; i < m_items.Count; i++)
            {
                mgMusicBoxItem itm = m_items[i] as mgMusicBoxItem;
                if(!itm.gameObject.activeSelf)
                    itm.gameObject.SetActive(true);
                itm.playWinAnimation(1f + i * 0.5f);
            }

            // The caller gets a 5 s wait, which covers the staggered starts; three figures, for
            // example, begin closing at 1.0, 1.5 and 2.0 s.
            return new WaitForSeconds(5.0f);
        }

        public override YieldInstruction Skip()
        {
            // When the game is not active, skipping opens the cover after 2 s and raises the
            // figures, returning a 5 s wait instead of running the base skip.
            if (!IsMinigameActive)
            {
                StartCoroutine(WaitAndKnigtsGetUp());
                return new WaitForSeconds(5f);
            }
            return base.Skip();
        }

        IEnumerator WaitAndKnigtsGetUp()
        {
            yield return new WaitForSeconds(2f);

            cover_closed.SetActive(false);
            cover_opened.SetActive(true);
            KnightsGetUp();
        }

        void KnightsGetUp()
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                mgMusicBoxItem itm = m_items[i] as mgMusicBoxItem;
                itm.gameObject.SetActive(true);
                // Initialize first resets each figure to its begin pose so the get-up plays from
                // the start.
                itm.Initialize();
                itm.playGetUpAnimation(1f + i * 0.5f);
            }
        }
    }
}
