/*
 * Fades a frame in and out through a CanvasGroup's alpha with DOTween. Show activates the object
 * at alpha 0 and fades to 1; Hide fades to 0 and deactivates the object on completion. Each call
 * aborts the running fade first, and because DOFade starts from the current alpha, a Hide during a
 * Show fades out from wherever the fade had reached.
 */
using System;
using DG.Tweening;
using Delirium.Shared;
using UnityEngine;

namespace Delirium.Frames
{
    public class FadedAppearance : MonoBehaviour, IFrameAppearanceStrategy, IDisposable
    {
        [SerializeField]
        private float _appearanceDuration = 0.5f;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        private Tween _tween;

        private void OnValidate()
        {
            if (_canvasGroup == null)
            {
                // Fills the canvas group in the editor when none is assigned.
                _canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            }
        }

        void IDisposable.Dispose()
        {
            _tween.Abort();
        }

        void IFrameAppearanceStrategy.Show()
        {
            _tween.Abort();
            // Alpha is reset before activation so the frame does not appear at full opacity for a
            // frame before the fade starts.
            _canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            _tween = _canvasGroup.DOFade(1, _appearanceDuration);
        }

        void IFrameAppearanceStrategy.Hide()
        {
            _tween.Abort();
            _tween = _canvasGroup.DOFade(0, _appearanceDuration).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
