// Stand-in for DOTween (DG.Tweening): Tween, Tweener and TweenCallback, the tween objects that the frame loop advances.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A running tween. It is active from its creation until it completes or is killed; after that
    /// it does nothing more. It captures the start value of its target the first time it runs.
    /// </summary>
    public abstract class Tween
    {
        internal float Duration;
        internal float Elapsed;
        internal bool HasEase;
        internal AnimationCurve EaseCurve;
        internal bool HasLink;
        internal GameObject Link;
        internal TweenCallback OnCompleteAction;
        internal bool Active = true;
        private bool _started;

        internal Tween(float duration)
        {
            Duration = duration;
        }

        /// <summary>The object the tween changes; when it is destroyed the tween is killed.</summary>
        internal abstract Object Target { get; }

        /// <summary>True once the target is destroyed; the tween then ends without completing.</summary>
        internal virtual bool TargetGone => Target == null;

        /// <summary>Reads the start value from the target.</summary>
        internal abstract void Begin();

        /// <summary>Sets the target to the value at the eased position (0 = start, 1 = end).</summary>
        internal abstract void Apply(float position);

        /// <summary>
        /// Without SetEase the default ease is out-quad; SetEase(curve) evaluates the curve over
        /// 0..1, a null curve (or one without keys) being linear.
        /// </summary>
        private float Ease(float t)
        {
            if (!HasEase)
                return 1f - (1f - t) * (1f - t);
            return EaseCurve?.keys is { Length: > 0 } ? EaseCurve.Evaluate(t) : t;
        }

        /// <summary>Advances the tween by one frame.</summary>
        internal void Step(float deltaTime)
        {
            if (!Active)
                return;
            if ((HasLink && Link == null) || TargetGone)
            {
                Active = false;
                return;
            }

            if (!_started)
            {
                _started = true;
                Begin();
            }

            Elapsed += deltaTime;
            var t = Duration > 0f ? Math.Min(Elapsed / Duration, 1f) : 1f;
            Apply(Ease(t));
            if (t >= 1f)
                Finish();
        }

        /// <summary>Jumps to the end value and completes.</summary>
        internal void Complete()
        {
            if (!Active)
                return;
            if (!TargetGone)
            {
                if (!_started)
                {
                    _started = true;
                    Begin();
                }

                Elapsed = Duration;
                Apply(Ease(1f));
            }

            Finish();
        }

        private void Finish()
        {
            Active = false;
            if (OnCompleteAction == null)
                return;
            try
            {
                OnCompleteAction();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween that moves one value of a target from where it is to an end value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration)
        {
        }
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Object _target;
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _interpolate;
        private readonly T _endValue;
        private T _startValue;

        internal ValueTweener(Object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> interpolate,
            T endValue, float duration) : base(duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _interpolate = interpolate;
            _endValue = endValue;
        }

        internal override Object Target => _target;

        internal override void Begin() => _startValue = _getter();

        internal override void Apply(float position) => _setter(_interpolate(_startValue, _endValue, position));
    }
}
