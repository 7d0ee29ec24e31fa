// Stand-in for DOTween (DG.Tweening): DOTween.Sequence and Append, a tween that plays other tweens one after another.
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>A new empty sequence, run by the frame loop like any tween.</summary>
        public static Sequence Sequence() => TweenRunner.Start(new Sequence());
    }

    /// <summary>
    /// Plays the appended tweens in order, each starting (and reading its start value) when the one
    /// before it ends. Its duration is theirs added up; it is linear unless SetEase says otherwise.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _tweens = new List<Tween>();

        internal Sequence() : base(0f)
        {
            HasEase = true;
        }

        internal override Object Target => null;

        internal override bool TargetGone => false;

        internal override void Begin()
        {
        }

        internal override void Apply(float position)
        {
            var time = position * Duration;
            var start = 0f;
            foreach (var tween in _tweens)
            {
                if (time < start)
                    break;
                var end = start + tween.Duration;
                if (position >= 1f || time >= end)
                    tween.Complete();
                else
                    tween.Step(time - start - tween.Elapsed);
                start = end;
            }
        }

        /// <summary>Adds the tween at the end; from then on only the sequence advances it.</summary>
        public Sequence Append(Tween tween)
        {
            TweenRunner.Remove(tween);
            _tweens.Add(tween);
            Duration += tween.Duration;
            return this;
        }
    }
}
