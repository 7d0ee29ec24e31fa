/*
 * Builds and runs a square minesweeper board with one cell view per model cell. Clicks reach
 * OnCellClicked, which calls the model's reveal or flag method and redraws the touched cell. A
 * loss reveals the remaining mines and a win flags every mine. Either outcome locks input until
 * Restart regenerates the model and rebinds the existing views.
 */
using System.Collections.Generic;
using System.Linq;
using Delirium.Models.Minesweeper;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Delirium.Core.Battle.Minesweeper
{
    public class MinesweeperView : MonoBehaviour
    {
        [Header("Prefabs & Layout")]
        [SerializeField] private MinesweeperCellView _cellPrefab;
        [SerializeField] private Transform _boardRoot;
        /// <summary>
        /// Distance between cell centres, in board-local units.
        /// </summary>
        [SerializeField] private float _cellSize = 1f;

        [Header("Optional FX")]
        [SerializeField] private Color _hiddenColor = new Color(0.75f, 0.75f, 0.75f, 1f);
        [SerializeField] private Color _revealedColor = Color.white;

        private MinesweeperModel _model;

        private readonly List<MinesweeperCellView> _spawned = new List<MinesweeperCellView>();
        /// <summary>
        /// Indexed [x, y] to match the model's Cells array.
        /// </summary>
        private MinesweeperCellView[,] _views;
        /// <summary>
        /// Once set, OnCellClicked ignores every click until Restart clears it.
        /// </summary>
        private bool _isGameOver;

        public MinesweeperModel Model => _model;
        public bool IsGameOver => _isGameOver;

        /// <summary>
        /// A null model is replaced with a new one, and Generate always runs before the board is
        /// built.
        /// </summary>
        public void Initialize(MinesweeperModel model)
        {
            _model = model ?? new MinesweeperModel();
            _model.Generate();

            BuildBoard();
        }

        /// <summary>
        /// Reuses the views already spawned. Initialize must have run first, because _model is used
        /// here without a null check.
        /// </summary>
        public void Restart()
        {
            _isGameOver = false;
            _model.Generate();
            RefreshAll();
        }
        
        private void BuildBoard()
        {
            // Clearing first lets Initialize run again without leaving duplicate cells.
            ClearBoard();

            if (_boardRoot == null)
                _boardRoot = transform;

            // The model's fixed Size is used here and in RefreshAll, RevealAllMines and FlagAllMines.
            int size = MinesweeperModel.Size;
            _views = new MinesweeperCellView[size, size];

            // Centres the grid on the root: with a size of 3 and a cell size of 1, the offset is
            // 1, so cells sit at -1, 0 and 1 on each axis.
            float offset = (size - 1) * _cellSize * 0.5f;

            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    var view = Instantiate(_cellPrefab, _boardRoot);
                    view.name = $"Cell_{x}_{y}";
                    view.transform.localPosition = new Vector3(x * _cellSize - offset, y * _cellSize - offset, 0f);

                    // Unsubscribed in ClearBoard before the object is destroyed.
                    view.Clicked += OnCellClicked;
                    view.Bind(_model.Cells[x, y]);

                    _views[x, y] = view;
                    _spawned.Add(view);
                }
            }

            RefreshAll();
        }

        private void ClearBoard()
        {
            // The filter uses Unity's overloaded null check, so views already destroyed elsewhere
            // are skipped.
            foreach (var v in _spawned.Where(v => v != null))
            {
                v.Clicked -= OnCellClicked;
                Destroy(v.gameObject);
            }

            _spawned.Clear();
            _views = null;
        }
        
        private void OnCellClicked(MinesweeperCellView view, PointerEventData.InputButton button)
        {
            if (_isGameOver || _model == null || view == null)
                return;

            var cell = view.Cell;
            if (cell == null)
                return;

            // Other pointer buttons are ignored.
            switch (button)
            {
                case PointerEventData.InputButton.Left:
                    HandleLeftClick(cell);
                    break;
                case PointerEventData.InputButton.Right:
                    HandleRightClick(cell);
                    break;
            }
        }
        
        private void HandleLeftClick(MinesweeperCell cell)
        {
            // A false result skips every redraw and every end-of-game check.
            if (!_model.RevealCell(cell.X, cell.Y, out var hitMine, out var gameWon))
                return;

            // Only the clicked cell's view is redrawn here.
            RefreshCell(cell);

            // A loss exposes the remaining hidden mines, and the win check below is skipped.
            if (hitMine)
            {
                _isGameOver = true;
                RevealAllMines();
                Debug.Log("Minesweeper: BOOM! Проигрыш.");
                return;
            }

            if (!gameWon)
                return;

            // A win marks every unflagged mine as flagged in the model and redraws those cells.
            _isGameOver = true;
            FlagAllMines();
            Debug.Log("Minesweeper: Победа!");
        }

        private void HandleRightClick(MinesweeperCell cell)
        {
            if (!_model.ToggleFlag(cell.X, cell.Y))
                return;

            RefreshCell(cell);
        }

        private void RefreshAll()
        {
            if (_views == null || _model == null)
                return;

            int size = MinesweeperModel.Size;
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    // Binding refreshes the sprite but does not set the tint colour.
                    _views[x, y]?.Bind(_model.Cells[x, y]);
                    // View Refresh вызывается внутри Bind через Refresh
                }
            }
        }

        private void RefreshCell(MinesweeperCell cell)
        {
            var view = _views[cell.X, cell.Y];
            if (view == null) return;

            view.Refresh();

            var sr = view.GetComponent<SpriteRenderer>();
            if (sr != null)
                sr.color = cell.IsRevealed ? _revealedColor : _hiddenColor;
        }

        private void RevealAllMines()
        {
            int size = MinesweeperModel.Size;
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    var cell = _model.Cells[x, y];
                    if (cell.IsMine && !cell.IsRevealed)
                    {
                        // Sets IsRevealed on the model cell directly rather than through
                        // RevealCell.
                        cell.IsRevealed = true;
                        _views[x, y]?.Refresh();
                    }
                }
            }
        }

        private void FlagAllMines()
        {
            int size = MinesweeperModel.Size;
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    var cell = _model.Cells[x, y];
                    if (cell.IsMine && !cell.IsFlagged)
                    {
                        // Refresh shows a flag only on hidden cells, so the flag is drawn only for
                        // mines that are still hidden.
                        cell.IsFlagged = true;
                        _views[x, y]?.Refresh();
                    }
                }
            }
        }
    }
}
