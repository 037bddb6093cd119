// Stand-in for DOTween Pro's DOTweenAnimation (Unity plug-in, not in the repo): a tween of this object's
// transform set up in fields (move, local move, rotation, scale to endValueV3), created at Start or by
// CreateTween, kept in `tween`.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Vector3 endValueV3;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool isFrom;
        public bool autoPlay = true;
        public bool autoKill = true;
        // There is no inspector to check the set-up, so an animation counts as valid unless cleared.
        public bool isValid = true;

        [System.NonSerialized]
        public Tween tween;

        void Start()
        {
            // A tween copied from another object's animation is not this one's.
            if (isValid && (tween == null || !ReferenceEquals(tween.target, transform))) CreateTween();
        }

        public void CreateTween()
        {
            Transform tr = transform;
            Vector3 end = endValueV3;
            Tweener t;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    t = tr.DOMove(isRelative ? tr.position + end : end, duration); break;
                case DOTweenAnimationType.LocalMove:
                    t = tr.DOLocalMove(isRelative ? tr.localPosition + end : end, duration); break;
                case DOTweenAnimationType.Rotate:
                    t = tr.DORotate(isRelative ? tr.eulerAngles + end : end, duration); break;
                case DOTweenAnimationType.LocalRotate:
                    t = tr.DOLocalRotate(isRelative ? tr.localEulerAngles + end : end, duration); break;
                case DOTweenAnimationType.Scale:
                    t = new ValueTweener<Vector3>(() => tr.localScale, v => tr.localScale = v, isRelative ? tr.localScale + end : end, duration,
                        (a, b, f) => a + (b - a) * f);
                    t.target = tr;
                    break;
                default:
                    return;
            }
            t.delay = delay;
            t.ease = easeType == Ease.Unset ? Ease.OutQuad : easeType;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            t.autoKill = autoKill;
            if (isFrom) t.MakeFrom();
            t.playing = autoPlay;
            tween = t;
        }
    }
}
