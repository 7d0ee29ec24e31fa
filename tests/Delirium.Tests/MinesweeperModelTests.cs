/*
 * Checks the 5×5 minesweeper model directly. Board builds a hand-drawn layout without calling
 * Generate and fills each cell's neighbour count with Around. Shown turns the revealed state into
 * row strings, so a flood fill can be compared at a glance.
 */
using System.Linq;
using Delirium.Models.Minesweeper;
using Xunit;

namespace Delirium.Tests
{
    public class MinesweeperModelTests
    {
        /// <summary>
        /// Counts mines among the eight neighbours, skipping any outside the 5×5 grid; on the
        /// sample board, cell (3,4) counts 2, from (2,4) and (4,4).
        /// </summary>
        private static int Around(MinesweeperCell[,] cells, int x, int y) =>
            (from dx in new[] { -1, 0, 1 } from dy in new[] { -1, 0, 1 }
             let nx = x + dx let ny = y + dy
             where (dx != 0 || dy != 0) && nx >= 0 && ny >= 0 && nx < 5 && ny < 5 && cells[nx, ny].IsMine
             select 1).Count();

        // Rows are y, columns x; '*' is a mine.
        private static MinesweeperModel Board(params string[] rows)
        {
            var m = new MinesweeperModel(0);
            for (var y = 0; y < 5; y++)
                for (var x = 0; x < 5; x++)
                    m.Cells[x, y] = new MinesweeperCell { X = x, Y = y, IsMine = rows[y][x] == '*' };
            // Counts are filled only after every mine is placed, because Around reads the
            // neighbouring cells.
            foreach (var c in m.Cells) c.AdjacentMines = Around(m.Cells, c.X, c.Y);
            return m;
        }

        /// <summary>
        /// Mines at (4,0), (0,3), (2,4) and (4,4), leaving 21 safe cells.
        /// </summary>
        private static MinesweeperModel Sample() => Board("....*", ".....", ".....", "*....", "..*.*");

        /// <summary>
        /// 'o' marks a revealed cell and '-' a hidden one, with rows from y = 0 joined by '|'.
        /// </summary>
        private static string Shown(MinesweeperModel m) =>
            string.Join("|", Enumerable.Range(0, 5).Select(y => new string(Enumerable.Range(0, 5).Select(x => m.Cells[x, y].IsRevealed ? 'o' : '-').ToArray())));

        [Fact]
        public void Generate_PlacesFourMines_OnASolvableBoard()
        {
            for (var seed = 0; seed < 40; seed++)
            {
                var m = new MinesweeperModel(seed);
                m.Generate();
                var cells = m.Cells.Cast<MinesweeperCell>().ToList();
                Assert.Equal(4, cells.Count(c => c.IsMine));
                Assert.All(cells, c => Assert.Equal(Around(m.Cells, c.X, c.Y), c.AdjacentMines));
                // Generate may open cells itself, so the counter must match whatever safe cells it
                // left revealed.
                Assert.Equal(cells.Count(c => c.IsRevealed && !c.IsMine), m.RevealedSafeCount);
                Assert.True(m.CanSolveWithoutGuessing());
            }
        }

        [Fact]
        public void RevealZero_FloodsItsRegionAndBorders_LastSafeCellIsReported()
        {
            var m = Sample();
            Assert.True(m.RevealCell(0, 0, out var hit, out var last));
            Assert.False(hit || last);
            // (0,0) has no neighbouring mines, so the reveal floods every connected zero and its
            // numbered border: 4+5+5+4+0 = 18 safe cells. That leaves (0,4), (1,4) and (3,4)
            // hidden.
            Assert.Equal("oooo-|ooooo|ooooo|-oooo|-----", Shown(m));
            Assert.Equal(18, m.RevealedSafeCount);
            m.RevealCell(0, 4, out _, out _);
            m.RevealCell(1, 4, out _, out last);
            Assert.False(last);
            // Only the twenty-first safe cell reports last; the two reveals before it did not.
            Assert.True(m.RevealCell(3, 4, out hit, out last));
            Assert.True(last);
            Assert.False(hit);
        }

        [Fact]
        public void Flags_BlockReveal_RevealedCellsCannotBeFlagged()
        {
            var m = Sample();
            // (3,0) is a numbered border cell of the flood, so the flag is what keeps it hidden.
            Assert.True(m.ToggleFlag(3, 0));
            m.RevealCell(0, 0, out _, out _);
            Assert.False(m.Cells[3, 0].IsRevealed);
            Assert.False(m.RevealCell(3, 0, out _, out _));
            Assert.False(m.ToggleFlag(1, 0));
            Assert.False(m.Cells[1, 0].IsFlagged);
            Assert.True(m.ToggleFlag(3, 0));
            Assert.True(m.RevealCell(3, 0, out _, out _));
        }

        [Fact]
        public void RevealMine_ReportsHit_WithoutCountingIt()
        {
            var m = Sample();
            Assert.True(m.RevealCell(4, 0, out var hit, out var last));
            Assert.True(hit);
            Assert.False(last);
            Assert.True(m.Cells[4, 0].IsRevealed);
            Assert.Equal(0, m.RevealedSafeCount);
        }
    }
}
