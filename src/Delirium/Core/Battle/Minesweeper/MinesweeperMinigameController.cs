using Delirium.Models.Minesweeper;

namespace Delirium.Core.Battle.Minesweeper
{
    public class MinesweeperMinigameController
    {
        private MinesweeperView _minesweeperView;
        
        /// <summary>
        /// Creates a fresh model and hands it to the view, which generates it and builds the board.
        /// </summary>
        public void Initialize(MinesweeperView minesweeperView)
        {
            _minesweeperView = minesweeperView;
            MinesweeperModel model = new();
            minesweeperView.Initialize(model);
        }
        
        public void Enable()
        {
            
        }
    }
}
