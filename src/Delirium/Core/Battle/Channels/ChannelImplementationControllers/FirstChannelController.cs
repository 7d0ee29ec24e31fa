/*
 * Controller for the first channel view that relies wholly on the base, whose only work is
 * initializing the view.
 */
using Delirium.Core.Battle.Channels.ChannelsImplementation;

namespace Delirium.Core.Battle.Channels.ChannelImplementationControllers
{
    public class FirstChannelController : ChannelControllerBase<FirstChannelView>
    {
        public FirstChannelController(FirstChannelView view) : base(view)
        {
        }
    }
}
