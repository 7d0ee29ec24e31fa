/*
 * Model of a 5 by 5 minesweeper board with 4 mines, with cells indexed as [x, y]. Generate builds
 * random layouts, each with a few safe cells already revealed, and keeps the first one that
 * CanSolveWithoutGuessing accepts. If none passes, it reveals more safe cells on the last layout
 * until one does. RevealCell and ToggleFlag then carry play, and RevealedSafeCount tracks progress
 * towards TotalSafeCount.
 */
using System;

namespace Delirium.Models.Minesweeper
{
    /// <summary>
    /// AdjacentMines counts mines among the up to eight neighbours and is filled in for mine cells
    /// too.
    /// </summary>
    public class MinesweeperCell
    {
        public int X;
        public int Y;
        public bool IsMine;
        public bool IsRevealed;
        public bool IsFlagged;
        public int AdjacentMines;
    }

    public class MinesweeperModel
    {
        public const int Size = 5;
        public const int MinesCount = 4;
        
        private readonly Random _random;
        private readonly MinesweeperCell[,] _cells = new MinesweeperCell[Size, Size];
        
        /// <summary>
        /// A given seed makes Generate produce the same sequence of layouts.
        /// </summary>
        public MinesweeperModel(int? seed = null)
        {
            _random = seed.HasValue ? new Random(seed.Value) : new Random();
        }

        public MinesweeperCell[,] Cells => _cells;
        public int RevealedSafeCount { get; private set; }
        /// <summary>
        /// With the constants, 25 - 4 = 21 safe cells must be revealed to clear the board.
        /// </summary>
        public int TotalSafeCount => Size * Size - MinesCount;

        public void Generate()
        {
            // Pre-opened cells grow by one every 32 attempts: attempts 0 to 31 open 4, and attempt
            // 255 opens 4 + 7 = 11.
            for (var attempt = 0; attempt < 256; attempt++)
            {
                GenerateCandidate(4 + attempt / 32);
                if (CanSolveWithoutGuessing())
                    return;
            }

            // Fallback on the last candidate reveals hidden safe cells in row order until the
            // check passes. It always ends, because once every safe cell is revealed the check
            // returns true.
            for (var y = 0; y < Size; y++)
            for (var x = 0; x < Size; x++)
            {
                var cell = _cells[x, y];
                if (cell.IsMine || cell.IsRevealed)
                    continue;

                cell.IsRevealed = true;
                RevealedSafeCount++;
                if (CanSolveWithoutGuessing())
                    return;
            }
        }
        
        /// <summary>
        /// Fresh cell objects are made each time, so reveals from an earlier attempt never carry
        /// over.
        /// </summary>
        private void GenerateCandidate(int preOpen)
        {
            for (var y = 0; y < Size; y++)
            for (var x = 0; x < Size; x++)
                _cells[x, y] = new MinesweeperCell { X = x, Y = y };

            var placed = 0;
            // Draws that land on an existing mine are retried, giving exactly MinesCount distinct
            // mines.
            while (placed < MinesCount)
            {
                var x = _random.Next(Size);
                var y = _random.Next(Size);

                if (_cells[x, y].IsMine)
                    continue;

                _cells[x, y].IsMine = true;
                placed++;
            }

            for (var y = 0; y < Size; y++)
            for (var x = 0; x < Size; x++)
                _cells[x, y].AdjacentMines = CountAdjacentMines(x, y);

            RevealedSafeCount = 0;

            var opened = 0;
            var guard = 0;
            // The guard caps the loop at 500 draws, so fewer than preOpen cells may end up
            // revealed.
            while (opened < preOpen && guard++ < 500)
            {
                var x = _random.Next(Size);
                var y = _random.Next(Size);

                var cell = _cells[x, y];
                if (cell.IsMine || cell.IsRevealed)
                    continue;

                cell.IsRevealed = true;
                RevealedSafeCount++;
                opened++;
            }
        }
        
        /// <summary>
        /// Проверяет решение без догадок по безопасным соседям открытых чисел (без флажков)
        /// </summary>
        public bool CanSolveWithoutGuessing()
        {
            // known marks cells proven safe, starting from the revealed ones; flagged marks cells
            // deduced to be mines and is separate from the player's IsFlagged.
            var known = new bool[Size, Size];
            var flagged = new bool[Size, Size];

            for (var y = 0; y < Size; y++)
            for (var x = 0; x < Size; x++)
                known[x, y] = _cells[x, y].IsRevealed;

            bool changed;
            // Each pass applies two rules to every known safe cell until a pass changes nothing.
            // If its number minus the deduced neighbouring mines is 0, all unknown neighbours are
            // safe; if that value equals the unknown count, all of them are mines.
            do
            {
                changed = false;
                for (var y = 0; y < Size; y++)
                for (var x = 0; x < Size; x++)
                {
                    if (!known[x, y] || _cells[x, y].IsMine)
                        continue;

                    var unknownCount = 0;
                    var flaggedCount = 0;
                    for (var dy = -1; dy <= 1; dy++)
                    for (var dx = -1; dx <= 1; dx++)
                    {
                        if (dx == 0 && dy == 0)
                            continue;

                        var nx = x + dx;
                        var ny = y + dy;
                        if (nx < 0 || ny < 0 || nx >= Size || ny >= Size)
                            continue;

                        if (flagged[nx, ny])
                            flaggedCount++;
                        else if (!known[nx, ny])
                            unknownCount++;
                    }

                    if (unknownCount == 0)
                        continue;

                    // Example: a revealed 2 with one flagged and one unknown neighbour gives
                    // remaining 1, equal to unknownCount, so that neighbour is flagged. A 1 with
                    // one flagged neighbour gives 0, so its unknown neighbours become known.
                    var remaining = _cells[x, y].AdjacentMines - flaggedCount;
                    if (remaining != 0 && remaining != unknownCount)
                        continue;

                    for (var dy = -1; dy <= 1; dy++)
                    for (var dx = -1; dx <= 1; dx++)
                    {
                        if (dx == 0 && dy == 0)
                            continue;

                        var nx = x + dx;
                        var ny = y + dy;
                        if (nx < 0 || ny < 0 || nx >= Size || ny >= Size)
                            continue;
                        if (known[nx, ny] || flagged[nx, ny])
                            continue;

                        if (remaining == 0)
                            known[nx, ny] = true;
                        else
                            flagged[nx, ny] = true;

                        changed = true;
                    }
                }
            }
            while (changed);

            // The board is solvable only if every non-mine cell was proven safe.
            for (var y = 0; y < Size; y++)
            for (var x = 0; x < Size; x++)
                if (!_cells[x, y].IsMine && !known[x, y])
                    return false;

            return true;
        }

        private int CountAdjacentMines(int cx, int cy)
        {
            var count = 0;
            for (var dy = -1; dy <= 1; dy++)
            for (var dx = -1; dx <= 1; dx++)
            {
                if (dx == 0 && dy == 0)
                    continue;

                var nx = cx + dx;
                var ny = cy + dy;
                if (nx < 0 || ny < 0 || nx >= Size || ny >= Size)
                    continue;

                if (_cells[nx, ny].IsMine)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Returns false for positions off the board and for cells already revealed or flagged; a
        /// mine is revealed with hitMine set and leaves RevealedSafeCount unchanged.
        /// </summary>
        public bool RevealCell(int x, int y, out bool hitMine, out bool isLastSafe)
        {
            hitMine = false;
            isLastSafe = false;

            if (x < 0 || y < 0 || x >= Size || y >= Size)
                return false;

            var cell = _cells[x, y];
            if (cell.IsRevealed || cell.IsFlagged)
                return false;

            if (cell.IsMine)
            {
                hitMine = true;
                cell.IsRevealed = true;
                return true;
            }

            cell.IsRevealed = true;
            RevealedSafeCount++;

            // A cell with no adjacent mines flood-reveals its neighbours recursively. The revealed
            // check above stops each cell from being counted twice and ends the recursion, and
            // flagged neighbours stay hidden.
            if (cell.AdjacentMines == 0)
            {
                for (var dy = -1; dy <= 1; dy++)
                for (var dx = -1; dx <= 1; dx++)
                {
                    var nx = x + dx;
                    var ny = y + dy;
                    if (nx < 0 || ny < 0 || nx >= Size || ny >= Size)
                        continue;

                    if (_cells[nx, ny].IsMine)
                        continue;

                    RevealCell(nx, ny, out _, out _);
                }
            }

            // Checked after the flood finishes, so the outer call reports the last safe cell even
            // when a recursive call revealed it; recursive calls discard their own flags.
            if (RevealedSafeCount == TotalSafeCount)
                isLastSafe = true;

            return true;
        }

        /// <summary>
        /// Only hidden cells can be flagged, and RevealCell refuses flagged cells until they are
        /// unflagged.
        /// </summary>
        public bool ToggleFlag(int x, int y)
        {
            if (x < 0 || y < 0 || x >= Size || y >= Size)
                return false;

            var cell = _cells[x, y];
            if (cell.IsRevealed)
                return false;

            cell.IsFlagged = !cell.IsFlagged;
            return true;
        }
    }
}
