/*
 * Shows the minesweeper channel, channel index 0. It creates one grid of cell images over a
 * MinesweeperModel, sends left and right clicks to the model, and repaints every cell after each
 * click. Stepping on a mine costs 10 seconds and deals a new field, and clearing the board
 * completes the channel.
 */
using Delirium.Models.Minesweeper;
using Delirium.Models.TV;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Delirium.TV
{
    public sealed class TvMinesChannel : TvChannel
    {
        public MinesweeperModel Model { get; } = new MinesweeperModel();
        private readonly Text[] _labels = new Text[MinesweeperModel.Size*MinesweeperModel.Size];
        private readonly Image[] _tiles = new Image[MinesweeperModel.Size*MinesweeperModel.Size];
        public TvMinesChannel(TvSession s,TvAssets a,TvAudio audio,Transform parent):base(s,a,audio,parent,0)
        {
            TvUi.Text(Root,Font,"САПЁР   /   4 мины\nЛКМ — открыть • ПКМ — флажок",new Rect(15,5,750,65),24,TextAnchor.MiddleLeft);
            Model.Generate();
            // Copying x and y into cx and cy gives each cell's click handler its own coordinates;
            // cells sit on a 66 px pitch.
            for(var y=0;y<MinesweeperModel.Size;y++)for(var x=0;x<MinesweeperModel.Size;x++){var cx=x;var cy=y;var i=x+y*MinesweeperModel.Size;var image=TvUi.Panel(Root,$"Cell {i}",new Rect(225+x*66,85+y*66,60,60),Color.gray);image.gameObject.AddComponent<TvPointer>().Click=e=>Click(cx,cy,e.button==PointerEventData.InputButton.Right);_tiles[i]=image;_labels[i]=TvUi.Text(image.transform,Font,"",new Rect(0,0,60,60),27);}
            Refresh();
        }
        public void Click(int x,int y,bool flag)
        {
            // Ignores clicks while the channel cannot be played.
            if(!CanPlay)return;
            if(flag){Model.ToggleFlag(x,y);Audio.Play("mineFlag");}
            else if(Model.RevealCell(x,y,out var mine,out var complete))
            {
                Audio.Play("mineOpen");
                // A mine is never fatal: the player loses 10 seconds and gets a freshly generated
                // board.
                if(mine){Session.Penalize(10,"Мина — новое поле");Model.Generate();}
                else if(complete)Complete();
            }
            Refresh();
        }
        /// <summary>
        /// A flag takes priority over the revealed state, and a revealed zero shows a dot.
        /// </summary>
        private void Refresh(){for(var y=0;y<MinesweeperModel.Size;y++)for(var x=0;x<MinesweeperModel.Size;x++){var i=x+y*MinesweeperModel.Size;var cell=Model.Cells[x,y];_labels[i].text=cell.IsFlagged?"F":cell.IsRevealed?(cell.AdjacentMines==0?"·":cell.AdjacentMines.ToString()):"";_tiles[i].color=cell.IsRevealed?new Color(.18f,.17f,.19f):new Color(.34f,.31f,.34f);}}
    }
}
