// Stand-in for DOTween (DG.Tweening): IsActive and Kill, the controls of a running tween.
namespace DG.Tweening
{
    public static class TweenControl
    {
        /// <summary>False for null and for a tween that has completed or been killed.</summary>
        public static bool IsActive(this Tween tween) => tween != null && tween.Active;

        /// <summary>
        /// Stops the tween where it is, or with complete = true sets the end value and fires
        /// OnComplete first. Does nothing to a tween that is no longer active.
        /// </summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween == null || !tween.Active)
                return;
            if (complete)
                tween.Complete();
            else
                tween.Active = false;
        }
    }
}
