/*
 * Channel controller that owns a typing minigame controller and forwards each lifecycle call to it
 * after the base call. Initialize hands it the typing view nested in the channel view. Enable,
 * Disable and Tick follow the same pattern, so the minigame controller receives Tick only while
 * this channel is the active one in the switcher.
 */
using Delirium.Core.Battle.Channels.ChannelsImplementation;
using Delirium.Core.Battle.Typing;
using Game.Locations;

namespace Delirium.Core.Battle.Channels.ChannelImplementationControllers
{
    public class FourthChannelForTypingController : ChannelControllerBase<FourthChannelForTypingView>
    {
        readonly TypingMinigameController _typingMinigameController;
        
        public FourthChannelForTypingController(FourthChannelForTypingView view) : base(view)
        {
            // Created in the constructor so that it exists before Initialize passes it the view.
            _typingMinigameController = new TypingMinigameController();
        }
        
        public override void Initialize(MainLocation location)
        {
            base.Initialize(location);
            _typingMinigameController.Initialize(_channelView.TypingView);
        }

        public override void Enable()
        {
            base.Enable();
            _typingMinigameController.Enable();
        }

        public override void Disable()
        {
            base.Disable();
            _typingMinigameController.Disable();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            _typingMinigameController.Tick(deltaTime);
        }
    }
}
