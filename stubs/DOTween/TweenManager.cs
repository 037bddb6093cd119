// Stand-in for DOTween's update loop (Unity plug-in, not in the repo): advances every live tween once
// a frame, after all LateUpdate calls, through the engine's LateFrame hook.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.LateFrame += Update;
            Engine.ResetStatics += () => tweens.Clear();
        }

        internal static void Add(Tween t) { tweens.Add(t); }

        static void Update()
        {
            // Tweens created by a callback during this pass start moving next frame.
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetDestroyed) { t.active = false; continue; }
                try { t.Advance(Time.deltaTime); }
                catch (Exception e) { t.active = false; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        // Live tweens on a target, for the DOKill/DOComplete shortcuts.
        internal static List<Tween> ForTarget(object target)
        {
            return tweens.FindAll(t => t.active && ReferenceEquals(t.target, target));
        }
    }
}
