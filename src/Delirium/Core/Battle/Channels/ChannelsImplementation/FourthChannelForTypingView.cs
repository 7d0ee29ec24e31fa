/*
 * Channel view that exposes its inspector-assigned typing view for the typing channel controller.
 */
using Delirium.Core.Battle.Typing;
using UnityEngine;

namespace Delirium.Core.Battle.Channels.ChannelsImplementation
{
    public class FourthChannelForTypingView : ChannelViewBase
    {
        [SerializeField] private TypingView _typingView;
        
        public TypingView TypingView => _typingView;
    }
}
