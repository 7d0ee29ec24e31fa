/*
 * Maps each channel view to the controller that matches its concrete type and returns the
 * controllers in the same order as the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delirium.Core.Battle.Channels.ChannelImplementationControllers;
using Delirium.Core.Battle.Channels.ChannelsImplementation;

namespace Delirium.Core.Battle.Channels
{
    public class ChannelsFactory
    {
        public IReadOnlyList<IChannelController> CreateChannels(IEnumerable<ChannelViewBase> channelsViews)
        {
           // ToList runs the mapping at once, so an unsupported view throws here rather than on a
           // later enumeration.
           return channelsViews.Select(CreateController).ToList();            
        }

        private IChannelController CreateController(ChannelViewBase view)
        {
            // A view type without an arm, including any new ChannelViewBase subclass, throws
            // ArgumentOutOfRangeException. A null view falls to the discard arm and throws
            // NullReferenceException from GetType instead.
            return view switch
            {
                FirstChannelView v => new FirstChannelController(v),
                SecondChannelForMinesweeperView v => new SecondChannelForMinesweeperController(v),
                ThirdChannelForNewsView v => new ThirdChannelForNewsController(v),
                FourthChannelForTypingView v => new FourthChannelForTypingController(v),
                FifthChannelForSpotTheDifferenceView v => new FifthChannelForSpotTheDifferenceController(v),
                SixthChannelForPacmanView v => new SixthChannelForPacmanController(v),
                SeventhChannelForArticleView v => new SeventhChannelForArticleController(v),
                _ => throw new ArgumentOutOfRangeException(nameof(view), view, $"No controller registered for view type {view.GetType().Name}")
            };
        }
    }
}
