/*
 * Channel view that exposes its inspector-assigned minesweeper view, which the minesweeper channel
 * controller initializes.
 */
using Delirium.Core.Battle.Minesweeper;
using UnityEngine;

namespace Delirium.Core.Battle.Channels.ChannelsImplementation
{
    public class SecondChannelForMinesweeperView : ChannelViewBase
    {
        [SerializeField] private MinesweeperView _minesweeperView;

        public MinesweeperView MinesweeperView => _minesweeperView;
    }
}
