// Stand-in for DOTween's static entry point (Unity plug-in, not in the repo): generic value tweens and
// completing every live tween.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        // Types the end text over the start text, one character after another.
        public static Tweener To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return new ValueTweener<string>(getter, setter, endValue ?? "", duration, (a, b, t) =>
            {
                a = a ?? "";
                if (t >= 1f) return b;
                int n = Math.Max(0, Math.Min(b.Length, (int)(b.Length * t)));
                return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : "");
            });
        }

        public static int CompleteAll()
        {
            int count = 0;
            foreach (Tween t in TweenManager.tweens.ToArray())
            {
                if (!t.active || t.completed || t.loops < 0) continue;
                t.Complete(true);
                count++;
            }
            return count;
        }
    }
}
