/*
 * Drives the TV maze model on small mazes built from text rows. The tests check construction,
 * neighbour lookup, nearest-cell and path queries, and how Tick moves the player and the cars.
 * Cells are numbered y * width + x. The traces show direction 0 is +x, 1 is +y and 3 is −y.
 */
using System;
using System.Linq;
using Delirium.Models.TV;
using Xunit;

namespace Delirium.Tests
{
    public class TvMazeTests
    {
        // '.' is an open cell, anything else a wall; open neighbours are joined.
        private static TvMaze Maze(params string[] rows)
        {
            // Bit d of a cell's mask is set only when the cell and its neighbour along Dx[d],
            // Dy[d] are both open.
            int w = rows[0].Length, h = rows.Length;
            bool Open(int x, int y) => x >= 0 && y >= 0 && x < w && y < h && rows[y][x] == '.';
            var edges = new int[w * h];
            for (var i = 0; i < edges.Length; i++)
                for (var d = 0; d < 4; d++)
                    if (Open(i % w, i / w) && Open(i % w + TvMaze.Dx[d], i / w + TvMaze.Dy[d])) edges[i] |= 1 << d;
            return new TvMaze(w, h, edges);
        }

        // Start (3,4) = 31, cars at 0 and 6.
        private static TvMaze Grid() => Maze(".......", ".#.#.#.", ".......", ".#.#.#.", ".......");

        [Theory]
        [InlineData(3, 1)]
        [InlineData(4, 0)]
        public void Constructor_RejectsWrongLengthOrAllClosed(int length, int mask)
        {
            // A length of 3 fails for the four cells of a 2×2 maze. Four masks of 0 fail because
            // no cell has a link.
            Assert.Throws<ArgumentException>(() => new TvMaze(2, 2, Enumerable.Repeat(mask, length).ToArray()));
        }

        [Theory]
        [InlineData(0, 0, 1)]
        [InlineData(0, 1, 7)]
        [InlineData(0, 2, -1)]
        [InlineData(1, 1, -1)]
        [InlineData(2, 4, -1)]
        public void Neighbor_RespectsWalls(int cell, int direction, int expected)
        {
            // In Grid, cell 0 leads right to 1 and down to 7. Left of 0 is off the grid, below 1
            // is the wall at 8, and direction 4 is out of range; each gives −1.
            Assert.Equal(expected, Grid().Neighbor(cell, direction));
        }

        [Theory]
        [InlineData(1, 1, 1)]
        [InlineData(3, 4, 31)]
        public void Nearest_PicksClosestOpenCell_LowestIndexOnTies(int x, int y, int expected)
        {
            // (1,1) is a wall, and the open cells 1, 7, 9 and 15 are each one step away, so the
            // lowest index, 1, wins.
            Assert.Equal(expected, Grid().Nearest(x, y));
        }

        [Theory]
        [InlineData(1, 28, 0)]
        [InlineData(1, 8, 1)]
        [InlineData(5, 5, 5)]
        public void NextTowards_GivesFirstStepOfShortestPath(int start, int target, int expected)
        {
            // The shortest path from 1 to 28 runs 0, 7, 14, 21, 28, so the first step is 0. A wall
            // target (8) and a target equal to the start (5) both give back the start.
            Assert.Equal(expected, Grid().NextTowards(start, target));
        }

        [Fact]
        public void Player_TurnsWhenOpen_KeepsGoingOtherwise_StopsAtWalls()
        {
            var m = Grid();
            var dots = 0;
            m.Dot += () => dots++;
            // Each 0.2 s tick brings exactly one arrival and decision.
            foreach (var (desired, cell, direction) in new[] { (0, 32, 0), (1, 33, 0), (3, 34, 0), (1, 34, 0), (3, 27, 3) })
            {
                // Trace from 31 facing right: it moves to 32. Down is blocked, so it keeps going
                // to 33. Up at 33 is a wall, so it goes on to 34. At 34 the way ahead ends, so it
                // stops facing 0. Up at 34 is open, so it turns into 27.
                m.DesiredDirection = desired;
                m.Tick(.2f);
                Assert.Equal((cell, direction), (m.Player.Cell, m.Direction));
            }
            Assert.Equal(1, dots);
            Assert.DoesNotContain(33, m.Dots);
        }

        [Fact]
        public void EatingTheLastDot_Wins()
        {
            var m = Maze("...");
            var dots = 0;
            m.Dot += () => dots++;
            // This maze has one dot, at cell 0. Moving left for two ticks eats it and wins, and a
            // tick after winning leaves Grace unchanged.
            Assert.Equal(new[] { 0 }, m.Dots);
            m.DesiredDirection = 2;
            m.Tick(.2f);
            Assert.False(m.Won);
            m.Tick(.2f);
            Assert.True(m.Won);
            Assert.Equal(1, dots);
            var grace = m.Grace;
            m.Tick(1);
            Assert.Equal(grace, m.Grace);
        }

        [Fact]
        public void CarReachingPlayer_HitsOnlyAfterGrace_AndResets()
        {
            var m = Maze("...");
            var hits = 0;
            m.Hit += () => hits++;
            m.DesiredDirection = 0;
            // After 3.9 s the player sits in cell 2 with car 1 and there is still no hit. Within
            // 0.2 s more a hit lands. It resets the player to 1, the cars to 0 and 2, Grace to 4
            // and the desired direction to −1.
            m.Tick(3.9f);
            Assert.Equal(2, m.Player.Cell);
            Assert.Equal(2, m.Cars[1].Cell);
            Assert.Equal(0, hits);
            m.Tick(.2f);
            Assert.Equal(1, hits);
            Assert.Equal((1, 0, 2), (m.Player.Cell, m.Cars[0].Cell, m.Cars[1].Cell));
            Assert.Equal(4, m.Grace);
            Assert.Equal(-1, m.DesiredDirection);
        }
    }
}
