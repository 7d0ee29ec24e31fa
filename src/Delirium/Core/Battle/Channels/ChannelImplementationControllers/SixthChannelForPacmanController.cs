/*
 * Controller for the Pacman channel view, with all of its behaviour coming from the base class.
 */
using Delirium.Core.Battle.Channels.ChannelsImplementation;

namespace Delirium.Core.Battle.Channels.ChannelImplementationControllers
{
    public class SixthChannelForPacmanController : ChannelControllerBase<SixthChannelForPacmanView>
    {
        public SixthChannelForPacmanController(SixthChannelForPacmanView view) : base(view)
        {
        }
    }
}
