/*
 * Channel controller that creates a minesweeper minigame controller and, in Initialize, hands it
 * the channel's minesweeper view, which generates the board. Enable and Disable only run the base
 * no-ops, and the minigame controller receives no Tick, so the board stays as built while channels
 * switch.
 */
using Delirium.Core.Battle.Channels.ChannelsImplementation;
using Delirium.Core.Battle.Minesweeper;
using Game.Locations;

namespace Delirium.Core.Battle.Channels.ChannelImplementationControllers
{
    public class SecondChannelForMinesweeperController : ChannelControllerBase<SecondChannelForMinesweeperView>
    {
        readonly MinesweeperMinigameController _minigameController;
        
        public SecondChannelForMinesweeperController(SecondChannelForMinesweeperView view) : base(view)
        {
            _minigameController = new MinesweeperMinigameController();
        }
        
        public override void Initialize(MainLocation location)
        {
            base.Initialize(location);
            _minigameController.Initialize(_channelView.MinesweeperView);
        }
        
        public override void Enable()
        {
            base.Enable();
        }

        public override void Disable()
        {
            base.Disable();
        }
    }
}
