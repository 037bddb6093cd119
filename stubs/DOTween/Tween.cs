// Stand-in for DOTween's Tween/Tweener (Unity plug-in, not in the repo): a tween advances with the
// engine's frames (game time), reaches its end value exactly,
// then calls OnComplete; killed tweens and tweens whose target was destroyed stop silently.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum PathType { Linear, CatmullRom }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true;
        internal TweenCallback onComplete;

        internal bool active = true;     // false once killed
        internal bool playing = true;
        internal bool started;           // start values captured
        internal bool completed;
        float delayElapsed;
        float elapsed;                   // time inside the tween, all loops together

        internal Tween() { TweenManager.Add(this); }

        // Captures the start values; called once, at the first update after the delay or by ForceInit.
        internal abstract void Startup();
        // Applies the eased fraction 0..1; atEnd applies the exact end value.
        internal abstract void Apply(float fraction, bool atEnd);

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
        }

        internal void Advance(float dt)
        {
            if (!active || !playing || completed) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            EnsureStarted();
            elapsed += dt;
            if (loops >= 0 && (duration <= 0f || elapsed >= duration * Math.Max(1, loops) - 1e-5f))
            {
                Complete(true);
                return;
            }
            ApplyAt(elapsed);
        }

        void ApplyAt(float time)
        {
            int loop = (int)(time / duration);
            float t = (time - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1f - t;
            Apply(Evaluate(ease, t), false);
        }

        internal void Complete(bool callbacks)
        {
            if (!active || completed || loops < 0) return;
            EnsureStarted();
            delayElapsed = delay;
            elapsed = duration * Math.Max(1, loops);
            bool backAtStart = loopType == LoopType.Yoyo && (Math.Max(1, loops) & 1) == 0;
            if (backAtStart) Apply(0f, false); else Apply(1f, true);
            completed = true;
            playing = false;
            if (callbacks && onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (autoKill) active = false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = 1f - t; return 1f - u * u * u; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t); // OutQuad, the default ease
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete(true);
            active = false;
        }

        public void Play()
        {
            if (active && !completed) playing = true;
        }

        public void Rewind(bool includeDelay = true)
        {
            if (!active) return;
            playing = false;
            completed = false;
            elapsed = 0f;
            if (includeDelay) delayElapsed = 0f;
            if (started) Apply(0f, false);
        }

        public void Restart(bool includeDelay = true)
        {
            if (!active) return;
            Rewind(includeDelay);
            playing = true;
        }

        // Jumps to a time of the tween (delay excluded); reaching the end completes it.
        public void Goto(float to, bool andPlay = false)
        {
            if (!active) return;
            EnsureStarted();
            delayElapsed = delay;
            completed = false;
            elapsed = Math.Max(0f, to);
            if (loops >= 0 && (duration <= 0f || elapsed >= duration * Math.Max(1, loops))) { Complete(true); return; }
            ApplyAt(elapsed);
            playing = andPlay;
        }

        public bool IsComplete() { return completed; }
        public bool IsInitialized() { return started; }
        public void ForceInit() { if (active) EnsureStarted(); }

        // A point on a path tween's path at a fraction of its length; other tweens have no path.
        public virtual Vector3 PathGetPoint(float pathPercentage) { return Vector3.zero; }
    }

    public abstract class Tweener : Tween
    {
        internal bool isFrom;

        // Swaps start and end and jumps to the new start.
        internal abstract void MakeFrom();
    }

    // A value tween through a getter/setter pair, the form every shortcut takes.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T startValue, endValue;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup() { startValue = getter(); }

        internal override void Apply(float fraction, bool atEnd)
        {
            // At the end the lerp runs from the end value to itself, which gives it exactly.
            setter(atEnd ? lerp(endValue, endValue, 1f) : lerp(startValue, endValue, fraction));
        }

        internal override void MakeFrom()
        {
            if (isFrom) return;
            isFrom = true;
            EnsureStarted();
            T from = endValue;
            endValue = startValue;
            startValue = from;
            Apply(0f, false);
        }
    }
}
