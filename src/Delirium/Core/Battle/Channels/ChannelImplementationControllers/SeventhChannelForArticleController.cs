/*
 * Controller for the article channel view with no behaviour beyond the base, which only
 * initializes the view.
 */
using Delirium.Core.Battle.Channels.ChannelsImplementation;

namespace Delirium.Core.Battle.Channels.ChannelImplementationControllers
{
    public class SeventhChannelForArticleController : ChannelControllerBase<SeventhChannelForArticleView>
    {
        public SeventhChannelForArticleController(SeventhChannelForArticleView view) : base(view)
        {
        }
    }
}
