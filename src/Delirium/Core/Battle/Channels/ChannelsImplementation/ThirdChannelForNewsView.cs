/*
 * Channel view that exposes its inspector-assigned news view to the news channel controller.
 */
using Delirium.Core.Battle.News;
using UnityEngine;

namespace Delirium.Core.Battle.Channels.ChannelsImplementation
{
    public class ThirdChannelForNewsView : ChannelViewBase
    {
        [SerializeField] private NewsView _newsView;
        
        public NewsView NewsView => _newsView;
    }
}
