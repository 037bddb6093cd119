// Stand-in for DOTween's tween settings (Unity plug-in, not in the repo): callbacks, ease and From,
// chained on the tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        // Tweens from the given value to the current one; the target jumps to the given value now.
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && t.active) t.MakeFrom();
            return t;
        }
    }
}
