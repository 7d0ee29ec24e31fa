/*
 * Shows and hides a frame instantly by toggling the active state of the game object it was built
 * with, with no animation.
 */
using UnityEngine;

namespace Delirium.Frames
{
    public sealed class DefaultAppearance : IFrameAppearanceStrategy
    {
        private readonly GameObject _root;

        /// <summary>
        /// Frame passes its own game object here by default.
        /// </summary>
        public DefaultAppearance(GameObject root)
        {
            _root = root;
        }

        void IFrameAppearanceStrategy.Show() => _root.SetActive(true);

        void IFrameAppearanceStrategy.Hide() => _root.SetActive(false);
    }
}
