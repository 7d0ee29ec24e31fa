/*
 * Draws one minesweeper cell by picking a sprite from the model cell bound to it, and passes
 * pointer clicks up to its owner. The owner binds a cell, calls Refresh after the model changes
 * and handles the Clicked event. The view itself never changes model state.
 */
using System;
using Delirium.Models.Minesweeper;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Delirium.Core.Battle.Minesweeper
{
    /// <summary>
    /// The required collider gives 2D pointer raycasts something to hit, so that OnPointerClick can
    /// fire.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class MinesweeperCellView : MonoBehaviour, IPointerClickHandler
    {
        [Header("Sprites")]
        [SerializeField] private Sprite _hiddenSprite;
        [SerializeField] private Sprite _flaggedSprite;
        [SerializeField] private Sprite _mineSprite;
        [SerializeField] private Sprite _emptySprite;
        /// <summary>
        /// Indexed by the adjacent mine count. Slot 0 is never shown, because a count of zero uses
        /// the empty sprite.
        /// </summary>
        [SerializeField] private Sprite[] _numberSprites = new Sprite[9];

        [Header("References")]
        [SerializeField] private SpriteRenderer _renderer;

        private MinesweeperCell _cell;
        private bool _isBound;

        public event Action<MinesweeperCellView, PointerEventData.InputButton> Clicked;

        public MinesweeperCell Cell => _cell;
        /// <summary>
        /// X and Y read 0 while no cell is bound.
        /// </summary>
        public int X => _cell?.X ?? 0;
        public int Y => _cell?.Y ?? 0;

        public void Bind(MinesweeperCell cell)
        {
            _cell = cell;
            _isBound = true;
            Refresh();
        }

        public void Unbind()
        {
            _cell = null;
            _isBound = false;
        }

        /// <summary>
        /// Order of precedence: a flag on a hidden cell, then hidden, then mine, then count. A
        /// revealed cell that is also flagged shows its content, not the flag.
        /// </summary>
        public void Refresh()
        {
            if (!_isBound || _cell == null || _renderer == null)
                return;

            if (_cell.IsFlagged && !_cell.IsRevealed)
            {
                _renderer.sprite = _flaggedSprite;
                return;
            }

            if (!_cell.IsRevealed)
            {
                _renderer.sprite = _hiddenSprite;
                return;
            }

            if (_cell.IsMine)
            {
                _renderer.sprite = _mineSprite;
                return;
            }

            // Example: AdjacentMines of 3 shows _numberSprites[3]. A missing or null sprite falls
            // back to the empty sprite.
            int mines = Mathf.Clamp(_cell.AdjacentMines, 0, 8);
            if (mines == 0)
            {
                _renderer.sprite = _emptySprite;
                return;
            }

            if (_numberSprites != null && mines < _numberSprites.Length && _numberSprites[mines] != null)
            {
                _renderer.sprite = _numberSprites[mines];
            }
            else
            {
                _renderer.sprite = _emptySprite;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Clicked?.Invoke(this, eventData.button);
        }
    }
}
