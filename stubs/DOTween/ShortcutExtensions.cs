// Stand-in for DOTween's Transform shortcuts (Unity plug-in, not in the repo): the moves and rotations
// the game starts on a transform, and killing/completing the tweens of a transform.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t, bool snapping)
        {
            Vector3 v = new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            return v;
        }

        static Tweener Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            var t = new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, f) => Lerp(a, b, f, snapping));
            t.target = target;
            return t;
        }

        // Shortest-way rotation to the Euler end value.
        static Tweener Rotation(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            var t = new ValueTweener<Quaternion>(getter, setter, Quaternion.Euler(endValue), duration,
                (a, b, f) => f >= 1f ? b : Quaternion.SlerpUnclamped(a, b, f));
            t.target = target;
            return t;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = new ValueTweener<float>(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, (a, b, f) => snapping ? Mathf.Round(a + (b - a) * f) : a + (b - a) * f);
            t.target = target;
            return t;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.rotation, q => target.rotation = q, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);
        }

        // Moves by an offset, adding only its own change each frame, so it blends with other moves.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return Vector(target, () => applied, v =>
            {
                target.localPosition += v - applied;
                applied = v;
            }, byValue, duration, snapping);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            var list = TweenManager.ForTarget(target);
            foreach (Tween t in list) t.Kill(complete);
            return list.Count;
        }

        public static int DOComplete(this Component target)
        {
            var list = TweenManager.ForTarget(target);
            // Complete(true) runs each tween's OnComplete here, unlike DOTween, whose DOComplete
            // takes a withCallbacks argument that defaults to false.
            foreach (Tween t in list) t.Complete(true);
            return list.Count;
        }
    }
}
