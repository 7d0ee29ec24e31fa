/*
 * Kills an active tween without jumping it to its end; a null or already killed tween is skipped.
 */
using DG.Tweening;

namespace Delirium.Shared
{
    public static class TweenExtensions
    {
        public static void Abort(this Tween tween)
        {
            if (tween.IsActive())
            {
                tween.Kill(false);
            }
        }
    }
}
