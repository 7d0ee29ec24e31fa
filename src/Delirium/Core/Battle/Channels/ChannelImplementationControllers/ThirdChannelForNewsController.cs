/*
 * Channel controller that pairs the news channel with a news minigame controller. Initialize
 * passes the nested news view to it after the base has initialized the channel view. Enable and
 * Disable then subscribe and unsubscribe card clicks through it.
 */
using Delirium.Core.Battle.Channels.ChannelsImplementation;
using Delirium.Core.Battle.News;
using Game.Locations;

namespace Delirium.Core.Battle.Channels.ChannelImplementationControllers
{
    public class ThirdChannelForNewsController : ChannelControllerBase<ThirdChannelForNewsView>
    {
        readonly NewsMinigameController _newsMinigameController;
        
        public ThirdChannelForNewsController(ThirdChannelForNewsView view) : base(view)
        {
            _newsMinigameController = new NewsMinigameController();
        }
        
        public override void Initialize(MainLocation location)
        {
            base.Initialize(location);
            _newsMinigameController.Initialize(_channelView.NewsView);
        }
        
        public override void Enable()
        {
            base.Enable();
            _newsMinigameController.Enable();
        }

        public override void Disable()
        {
            base.Disable();
            _newsMinigameController.Disable();
        }
    }
}
