/*
 * Difference-spotting channel. One cropped picture holds two halves with four regions each, and a
 * difference counts once both of its matching regions are clicked. Clicks are mapped back to
 * source pixels and tested against the region table. A hit is marked; a click outside every region
 * costs a penalty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Delirium.TV
{
    public sealed class TvDifferenceChannel:TvChannel
    {
        public int Pairs{get;private set;}
        private readonly Text _count;
        private readonly bool[,] _found=new bool[2,4];
        /// <summary>
        /// Regions are in source-image pixels with y pointing down. Row 0 is the left half and row
        /// 1 the right half, and column j of both rows forms one pair.
        /// </summary>
        private readonly Rect[,] _regions={{new(570,470,95,155),new(625,405,150,105),new(785,465,60,70),new(655,755,130,150)},{new(1045,465,90,155),new(1100,395,150,105),new(1250,425,60,70),new(1130,750,140,160)}};
        public TvDifferenceChannel(Models.TV.TvSession s,TvAssets a,TvAudio audio,Transform parent):base(s,a,audio,parent,3)
        {
            TvUi.Text(Root,Font,"4 ОТЛИЧИЯ\nОтметь каждый объект на обеих картинках.",new Rect(10,0,760,55),22,TextAnchor.MiddleLeft);
            var art=TvUi.Art(Root,a.Get("0319"),new Rect(140,55,500,399),TvUi.Crop(450,250,1040,830));
            // The image is anchored at its top-left, so local y runs from 0 to -399. For example,
            // local (250,-199.5) maps to source (970,665).
            art.raycastTarget=true; art.gameObject.AddComponent<TvPointer>().Click=e=>{if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(art.rectTransform,e.position,e.pressEventCamera,out var p))return;ClickSource(450+p.x/500*1040,250-p.y/399*830);};
            _count=TvUi.Text(Root,Font,"0 / 4",new Rect(665,100,110,40),22,TextAnchor.MiddleCenter);
        }
        public void ClickSource(float x,float y)
        {
            if(!CanPlay)return;
            for(var i=0;i<2;i++)for(var j=0;j<4;j++)if(_regions[i,j].Contains(new Vector2(x,y))){
                // A repeat click on a region already found returns with no penalty.
                if(_found[i,j])return;_found[i,j]=true;var r=_regions[i,j];
                // This is the inverse of the click mapping. Region (570,470) lands at about
                // (197.7,160.8) in the channel.
                var marker=TvUi.Panel(Root,"Found",new Rect(140+(r.x-450)/1040*500,55+(r.y-250)/830*399,r.width/1040*500,r.height/830*399),new Color(.7f,.6f,.4f,.08f));marker.raycastTarget=false;var outline=marker.gameObject.AddComponent<Outline>();outline.effectColor=TvUi.Ink;outline.effectDistance=new Vector2(2,-2);
                // Pairs rises only on the click that completes both sides of column j.
                if(_found[0,j]&&_found[1,j])Pairs++;_count.text=$"{Pairs} / 4";Audio.Play("difference");if(Pairs==4)Complete();return;
            }
            Session.Penalize(5,"Здесь нет отличия");
        }
    }
}
