/*
 * Keeps at most one of the location's channel controllers active and its view shown, and steps
 * through them from two buttons. Initialize must run first: it caches the context, the channels
 * view and the controller list, and initializes each controller. Enable and Disable then hook and
 * unhook the buttons.
 */
using System.Collections.Generic;
using Game.Locations;
using Game.Locations.Contexts;

namespace Delirium.Core.Battle.Channels
{
    public class ChannelSwitchController
    {
        private IReadOnlyList<IChannelController> _channels;
        /// <summary>
        /// A value of -1 means no channel is active. Disable resets the index to it, so the next
        /// Enable starts again at channel 0.
        /// </summary>
        private int _currentIndex = -1;
        private ChannelsView _channelsView;
        private MainLocationContext _context;

        public void Initialize(MainLocation location)
        {
            _context = location.Context;
            _channelsView = location.Context.ChannelsView;
            _channels = location.Channels;

            foreach (IChannelController channel in _channels)
                channel.Initialize(location);
        }

        public void Enable()
        {
            if (_channels.Count > 0)
            {
                if (_currentIndex < 0)
                {
                    // HideAllExcept records channel 0's view as current, so the ShowChannel call
                    // inside SetChannel finds it already current and returns early.
                    _channelsView.HideAllExcept(_channels[0].ChannelView);
                    SetChannel(0);
                }
                else
                {
                    _channelsView.HideAllExcept(_channels[_currentIndex].ChannelView);
                }
            }

            // Disable removes these listeners, so Enable and Disable must alternate.
            _context.NextChannelButton.onClick.AddListener(NextChannel);
            _context.PreviousChannelButton.onClick.AddListener(PreviousChannel);
        }

        public void Disable()
        {
            _context.NextChannelButton.onClick.RemoveListener(NextChannel);
            _context.PreviousChannelButton.onClick.RemoveListener(PreviousChannel);

            if (_currentIndex >= 0)
            {
                _channels[_currentIndex].Disable();
            }

            _currentIndex = -1;
            _channelsView.HideCurrent();
        }

        public void Tick(float deltaTime)
        {
            if (_channels.Count == 0 || _currentIndex >= _channels.Count || _currentIndex < 0)
                return;
            
            _channels[_currentIndex].Tick(deltaTime);
        }

        public void NextChannel()
        {
            if (_channels.Count == 0) return;
            // Wraps forward: with 7 channels and index 6, (6 + 1) % 7 gives 0.
            int next = _currentIndex < 0 ? 0 : (_currentIndex + 1) % _channels.Count;
            SetChannel(next);
        }

        public void PreviousChannel()
        {
            if (_channels.Count == 0) return;
            // Adding Count keeps the operand non-negative, because C# % keeps the sign of the
            // dividend. For index 0 of 7 channels, (0 - 1 + 7) % 7 = 6.
            int prev = _currentIndex < 0
                ? _channels.Count - 1
                : (_currentIndex - 1 + _channels.Count) % _channels.Count;
            SetChannel(prev);
        }

        private void SetChannel(int index)
        {
            // Selecting the active index again is a no-op, so with one channel Next and Previous
            // change nothing.
            if (index == _currentIndex)
                return;

            if (_currentIndex >= 0)
            {
                _channels[_currentIndex].Disable();
            }

            _currentIndex = index;
            IChannelController controller = _channels[_currentIndex];
            controller.Enable();
            _channelsView.ShowChannel(controller.ChannelView);
        }
    }
}
