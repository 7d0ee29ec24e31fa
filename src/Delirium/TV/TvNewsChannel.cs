/*
 * Watch-then-answer channel. Each activation resets the timer, hides the answers and starts the
 * voice line. After five seconds of ticking while playable, three picture answers appear. Answer 2
 * completes the channel, and the other two cost a penalty.
 */
using Delirium.Models.TV;
using UnityEngine;
using UnityEngine.UI;

namespace Delirium.TV
{
    public sealed class TvNewsChannel:TvChannel
    {
        public float Watched{get;private set;}
        private readonly GameObject _answers;
        public TvNewsChannel(TvSession s,TvAssets a,TvAudio audio,Transform parent):base(s,a,audio,parent,1)
        {
            TvUi.Art(Root,a.Get("0314"),new Rect(15,10,355,200)); TvUi.Text(Root,Font,"На улице Вандербум в аварии погиб пассажир. Свидетели говорят, что след на дороге в виде полукруга…",new Rect(390,5,375,215),25,TextAnchor.MiddleLeft); TvUi.Text(Root,Font,"Какой след остался на дороге?",new Rect(15,215,750,45),25,TextAnchor.MiddleLeft); _answers=TvUi.Rect(Root,"Answers",0,270,780,180).gameObject;
            var crops=new[]{TvUi.Crop(895,530,235,245),TvUi.Crop(1155,315,235,235),TvUi.Crop(875,240,235,240)};
            // index copies the loop variable so that each button's lambda reports its own answer.
            // Each button shows a different crop of the same texture.
            for(var i=0;i<3;i++){int index=i; TvUi.Art(TvUi.Button(_answers.transform,Font,"",new Rect(100+i*205,5,170,160),()=>Answer(index),true).transform,a.Get("0315"),new Rect(10,5,150,150),crops[i]).color=new Color(1.8f,1.8f,1.8f,1);}
            _answers.SetActive(false);
        }
        public override void SetActive(bool active){base.SetActive(active); if(active){Watched=0;_answers.SetActive(false);Audio.Voice("newsVoice");}else Audio.StopVoice();}
        public override void Tick(float dt){if(!CanPlay)return;Watched+=dt;if(Watched>=5)_answers.SetActive(true);}
        /// <summary>
        /// The Watched check rejects answers that arrive before the reveal, even when Answer is
        /// called directly.
        /// </summary>
        public void Answer(int index){if(!CanPlay||Watched<5)return;if(index==2)Complete();else Session.Penalize(10,"Неверный след");}
    }
}
