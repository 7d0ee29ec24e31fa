/*
 * Scene references for the main location, assigned in the inspector and exposed read-only: the
 * channels view, the list of channel views, the timer text, and the next and previous channel
 * buttons.
 */
using Delirium.Core.Battle.Channels;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Locations.Contexts
{
    public class MainLocationContext : MonoBehaviour
    {
        [SerializeField] private ChannelsView _channelsView;
        [SerializeField] private List<ChannelViewBase> _channels;
        [SerializeField] private TMP_Text _timerText;
        [SerializeField] private Button _nextChannelButton;
        [SerializeField] private Button _previousChannelButton;
		
		public ChannelsView ChannelsView => _channelsView;
        public List<ChannelViewBase> Channels => _channels;
        public TMP_Text TimerText => _timerText;
        public Button NextChannelButton => _nextChannelButton;
        public Button PreviousChannelButton => _previousChannelButton;
    }
}
