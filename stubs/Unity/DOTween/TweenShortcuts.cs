// Stand-in for DOTween (DG.Tweening): the DOScale / DOFade shortcuts that start tweens on Unity objects.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenShortcuts
    {
        /// <summary>Tweens the local scale from its value when the tween first runs to endValue.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            TweenRunner.Start(new ValueTweener<Vector3>(target,
                () => target.localScale,
                value => target.localScale = value,
                (from, to, t) => from + (to - from) * t,
                endValue, duration));

        /// <summary>Tweens the group's alpha from its value when the tween first runs to endValue.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            TweenRunner.Start(new ValueTweener<float>(target,
                () => target.alpha,
                value => target.alpha = value,
                (from, to, t) => from + (to - from) * t,
                endValue, duration));
    }
}
