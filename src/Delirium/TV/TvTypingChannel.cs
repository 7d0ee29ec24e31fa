/*
 * Typing channel built around a word model. Every edit in the input field is submitted to the
 * model. The model's events clear the field, apply penalties, play sounds and complete the
 * channel, while Tick advances the model and redraws the word, position and time left.
 */
using System;
using Delirium.Models.Typing;
using UnityEngine;
using UnityEngine.UI;

namespace Delirium.TV
{
    public sealed class TvTypingChannel:TvChannel
    {
        public WordTypingModel Model{get;}=new();
        public readonly InputField Input;
        private readonly Text _word,_time;
        private float _focusDelay;
        public TvTypingChannel(Models.TV.TvSession s,TvAssets a,TvAudio audio,Transform parent):base(s,a,audio,parent,2)
        {
            TvUi.Text(Root,Font,"ПЕЧАТЬ\nПовтори слово. Enter не нужен.",new Rect(20,10,740,75),26,TextAnchor.MiddleLeft);
            _word=TvUi.Text(Root,Font,"",new Rect(20,110,740,80),55,TextAnchor.MiddleCenter);
            _time=TvUi.Text(Root,Font,"",new Rect(20,195,740,45),27,TextAnchor.MiddleCenter);
            // The 32 is the character limit. OnText runs on every change, which is why Enter is
            // not needed.
            Input=TvUi.Input(Root,Font,"Печатай здесь…",new Rect(170,265,440,58),32,OnText);
            // SetTextWithoutNotify clears the field without re-entering OnText. _focusDelay
            // refocuses the field once Tick has consumed 0.05 seconds.
            Model.OnWordFailed += word => {Session.Penalize(10,"Слово не успело прозвучать");Input.SetTextWithoutNotify("");_focusDelay=.05f;};
            Model.OnWordStarted += () => {Input.SetTextWithoutNotify("");_focusDelay=.05f;};
            Model.OnWordCompleted += word => Audio.Play("wordAccepted");
            Model.OnAllWordsDone += Complete;
            Model.Start();
        }
        private void OnText(string value){if(!CanPlay)return;Audio.Play("typing");Model.TrySubmit(value);}
        public override void SetActive(bool active){base.SetActive(active);Input.interactable=active;if(active)_focusDelay=.08f;else Input.DeactivateInputField();}
        public override void Tick(float dt)
        {
            if(!CanPlay)return;
            // Focus is reapplied only when the delay crosses zero, not on every tick.
            if(_focusDelay>0){_focusDelay-=dt;if(_focusDelay<=0)Input.ActivateInputField();}
            // Time left is clamped at zero and shown with one decimal.
            Model.Tick(dt);_word.text=Model.CurrentWord?.Text??"";_time.text=$"{Model.CurrentIndex+1} / 6    {Math.Max(0,Model.CurrentTimeLeft):0.0} с";
        }
    }
}
