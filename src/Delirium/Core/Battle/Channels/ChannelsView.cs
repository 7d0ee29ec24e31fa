/*
 * Tracks which channel view is visible and switches views through their Enable and Disable
 * methods. The list set by Initialize is read only by HideAllExcept; ShowChannel and HideCurrent
 * work from the current view alone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Delirium.Core.Battle.Channels
{
    public class ChannelsView : MonoBehaviour
    {
        private readonly List<ChannelViewBase> _allChannels = new List<ChannelViewBase>();
        private ChannelViewBase _current;

        public ChannelViewBase Current => _current;

        public void Initialize(List<ChannelViewBase> channels)
        {
            _allChannels.Clear();
            _allChannels.AddRange(channels);
        }

        /// <summary>
        /// Disables the previous view before enabling the new one. Passing a null channel just
        /// hides the current view.
        /// </summary>
        public void ShowChannel(ChannelViewBase channel)
        {
            if (_current == channel)
                return;

            if (_current != null)
            {
                _current.Disable();
            }

            _current = channel;
            _current?.Enable();
        }

        public void HideAllExcept(ChannelViewBase channel)
        {
            foreach (ChannelViewBase channelView in _allChannels)
            {
                // Null entries are skipped. The kept channel is not enabled here, only recorded as
                // current.
                if (channelView != null && channelView != channel) 
                    channelView.Disable();
            }
            _current = channel;
        }

        public void HideCurrent()
        {
            if (_current == null)
                return;

            _current.Disable();
            _current = null;
        }
    }
}
