/*
 * Channel controller for the spot-the-difference view that adds nothing to the base, so only the
 * view's own Initialize runs.
 */
using Delirium.Core.Battle.Channels.ChannelsImplementation;

namespace Delirium.Core.Battle.Channels.ChannelImplementationControllers
{
    public class FifthChannelForSpotTheDifferenceController : ChannelControllerBase<FifthChannelForSpotTheDifferenceView>
    {
        public FifthChannelForSpotTheDifferenceController(FifthChannelForSpotTheDifferenceView view) : base(view)
        {
        }
    }
}
