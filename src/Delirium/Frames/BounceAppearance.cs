/*
 * Shows and hides a frame by playing a chain of scale keyframes on a root transform with DOTween.
 * Show activates the object, snaps the root to the last appear scale and then plays the appear
 * keyframes. Hide plays the disappear keyframes and deactivates the object when they finish. Each
 * new animation first aborts the one held in the shared tween field, and Dispose aborts whatever
 * is still running.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Delirium.Shared;
using UnityEngine;

namespace Delirium.Frames
{
    public sealed class BounceAppearance : MonoBehaviour, IFrameAppearanceStrategy, IDisposable
    {
        [SerializeField]
        private Transform _root;

        [SerializeField]
        private float _appearanceDuration = 0.5f;

        [SerializeField]
        private Vector3[] _appearValues;

        [SerializeField]
        private Vector3[] _disappearValues;

        [SerializeField]
        private AnimationCurve _easeCurve;

        private Tween _tween;

        /// <summary>
        /// Editor-time defaults: the root falls back to the first child, or to this transform when
        /// there are no children, and empty keyframe arrays get default overshoot scales.
        /// </summary>
        private void OnValidate()
        {
            if (_root == null)
                _root = gameObject.transform.childCount > 0 ? gameObject.transform.GetChild(0) : gameObject.transform;
            if (_appearValues.Length == 0)
                _appearValues = new[] { new Vector3(1.15f, 1.15f, 1.15f), new Vector3(0.9f, 0.9f, 0.9f), new Vector3(1f, 1f, 1f) };
            if (_disappearValues.Length == 0)
                _disappearValues = new[] { new Vector3(1.15f, 1.15f, 1.15f), new Vector3(0f, 0f, 0f) };
        }

        void IDisposable.Dispose()
        {
            _tween.Abort();
        }

        void IFrameAppearanceStrategy.Show()
        {
            ShowImmediate();
            DoBounce(_appearValues, _appearanceDuration);
        }

        void IFrameAppearanceStrategy.Hide()
        {
            DoBounce(_disappearValues, _appearanceDuration);
            // The object stays active until the disappear keyframes have played.
            _tween.OnComplete(() => gameObject.SetActive(false));
        }

        private void ShowImmediate()
        {
            gameObject.SetActive(true);
            // The index from the end picks the last appear keyframe, so the appear array must hold
            // at least one value.
            _root.localScale = _appearValues[^1];
        }

        private void DoBounce(IReadOnlyList<Vector3> scales, float duration)
        {
            // Aborting first keeps two sequences from driving the same scale at once, for example
            // when Hide is called during Show.
            _tween.Abort();

            var stepCount = scales.Count;
            // The total duration is split evenly across keyframes: 0.5 seconds over the three
            // default appear scales gives about 0.167 seconds per step.
            var stepDuration = duration / stepCount;

            // The keyframes play one after another in a sequence, which Abort stops as a whole.
            var sequence = DOTween.Sequence();
            for (var i = 0; i < stepCount; i++)
            {
                sequence.Append(_root
                        .DOScale(scales[i], stepDuration)
                        .SetEase(_easeCurve));
            }
            // Linking to the root's game object lets DOTween kill the sequence when that object is
            // destroyed.
            _tween = sequence.SetLink(_root.gameObject);
        }
    }
}
