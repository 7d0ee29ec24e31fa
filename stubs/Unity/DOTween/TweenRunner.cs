// Stand-in for DOTween (DG.Tweening): the runner that advances every live tween once a frame.
using System.Collections.Generic;
using UnityStub;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens run in the order they were created, each on its own, so several tweens on one target
    /// all run at once and the latest one applied wins. A player reset kills them all.
    /// </summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static bool _hooked;

        internal static T Start<T>(T tween) where T : Tween
        {
            if (!_hooked)
            {
                _hooked = true;
                Loop.Tick += Update;
                Loop.Reset += Clear;
            }

            Tweens.Add(tween);
            return tween;
        }

        /// <summary>Takes a tween out of the frame loop, for a sequence that advances it itself.</summary>
        internal static void Remove(Tween tween) => Tweens.Remove(tween);

        private static void Update(float deltaTime)
        {
            // Tweens started by a callback during this frame run from the next frame on.
            foreach (var tween in Tweens.ToArray())
                tween.Step(deltaTime);
            Tweens.RemoveAll(tween => !tween.Active);
        }

        private static void Clear()
        {
            foreach (var tween in Tweens)
                tween.Active = false;
            Tweens.Clear();
            Loop.Tick -= Update;
            Loop.Reset -= Clear;
            _hooked = false;
        }
    }
}
