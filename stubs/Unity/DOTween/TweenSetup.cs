// Stand-in for DOTween (DG.Tweening): SetEase, SetLink and OnComplete, the chained settings of a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSetup
    {
        /// <summary>Eases by the curve evaluated over 0..1; a null curve is linear.</summary>
        public static T SetEase<T>(this T tween, AnimationCurve animCurve) where T : Tween
        {
            if (tween == null)
                return null;
            tween.HasEase = true;
            tween.EaseCurve = animCurve;
            return tween;
        }

        /// <summary>Kills the tween (without completing it) once the GameObject is destroyed.</summary>
        public static T SetLink<T>(this T tween, GameObject gameObject) where T : Tween
        {
            if (tween == null)
                return null;
            // A null argument links nothing; an object destroyed later still ends the tween.
            tween.HasLink = !ReferenceEquals(gameObject, null);
            tween.Link = gameObject;
            return tween;
        }

        /// <summary>Called once when the tween reaches its end (also by Kill(true)).</summary>
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            if (tween == null)
                return null;
            tween.OnCompleteAction = action;
            return tween;
        }
    }
}
