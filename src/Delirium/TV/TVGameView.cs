/*
 * Builds and runs the TV game screen, its main menu and a small click-forwarding helper.
 * TvGameView loads the asset catalog, creates a TvSession, builds the television UI and six
 * channel views on top of it, and then does nothing until its owner calls the public Tick each
 * frame. The session's Changed event triggers Refresh, which sets visibility and texts for the
 * current phase. Tick advances the session and animates the timer, warnings and attack overlays.
 * TvMenu rebuilds one page panel for each sub-page and saves player prefs when disabled or
 * quitting.
 */
using System;
using Delirium.Models.TV;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Delirium.TV
{
    /// <summary>
    /// Owns one session; Initialize must run before Tick, and Tick does nothing while Session is
    /// null.
    /// </summary>
    public sealed class TvGameView : MonoBehaviour
    {
        private TvAssets _assets;
        private TvAudio _audio;
        private RectTransform _screen, _overlay, _channelHost;
        private Text _timer, _channelLabel, _letters, _notice, _attackLabel, _reward, _brightnessLabel, _contrastLabel;
        private RawImage _room, _monster, _noise;
        private Image _dimmer;
        private GameObject _rewardPage, _tunePanel;
        private Button _next, _previous, _submit, _menu;
        private Material _noiseMaterial;
        private Action _returnToMenu;
        /// <summary>
        /// _noticeLeft counts down the penalty message, _phaseClock counts seconds since the phase
        /// last changed, and _transition is a short dimming after a channel switch.
        /// </summary>
        private float _noticeLeft, _phaseClock, _transition;
        private TvPhase _lastPhase;
        /// <summary>
        /// Once set, Tick stops and ReturnToMenu ignores further calls, so the menu callback runs
        /// at most once.
        /// </summary>
        private bool _returning;
        /// <summary>
        /// Starts at -1 so the first Refresh treats the current channel as new and plays the switch
        /// transition.
        /// </summary>
        private int _shownChannel = -1;

        public TvSession Session { get; private set; }
        public TvChannel[] Channels { get; private set; }
        public InputField PasswordInput { get; private set; }
        public Slider Brightness { get; private set; }
        public Slider Contrast { get; private set; }
        /// <summary>
        /// Flicker reduction is on when the pref is missing; the screen shake reads it every frame,
        /// but the noise material reads it only in Initialize.
        /// </summary>
        private bool Reduced => PlayerPrefs.GetInt("TV.Reduced", 1) == 1;

        /// <summary>
        /// Throws if the catalog is missing. The session is created before the channels because
        /// each channel takes it, and Refresh is subscribed last so it runs against a fully built
        /// UI.
        /// </summary>
        public void Initialize(Action returnToMenu)
        {
            _returnToMenu = returnToMenu;
            _assets = Resources.Load<TvAssets>("TvAssets");
            if (!_assets) throw new InvalidOperationException("TV.exe: missing configured resource catalog.");
            Session = new TvSession(_assets.Rules);
            _audio = gameObject.AddComponent<TvAudio>(); _audio.Initialize(_assets); _audio.Music("gameMusic");
            var canvas = TvUi.Canvas(transform, "TV.exe Game");
            _room = TvUi.Art(canvas, _assets.Get("0316"), new Rect(0, 0, 1920, 1080), null);
            _screen = TvUi.Rect(canvas, "TelevisionScreen", 560, 270, 800, 640); _screen.gameObject.AddComponent<RectMask2D>();
            _channelLabel = TvUi.Text(_screen, _assets.Font, "", new Rect(10,0,580,40), 24, TextAnchor.MiddleLeft);
            _timer = TvUi.Text(_screen, _assets.Font, "06:00", new Rect(590,0,195,40), 29, TextAnchor.MiddleRight);
            _letters = TvUi.Text(_screen, _assets.Font, "", new Rect(0,43,800,37), 25);
            _channelHost = TvUi.Rect(_screen, "Channels", 10, 82, 780, 460);
            // The array index is the session's channel index; Refresh and Tick pick the active
            // channel with Channels[Session.Channel].
            Channels = new TvChannel[]{ new TvMinesChannel(Session,_assets,_audio,_channelHost), new TvNewsChannel(Session,_assets,_audio,_channelHost), new TvTypingChannel(Session,_assets,_audio,_channelHost), new TvDifferenceChannel(Session,_assets,_audio,_channelHost), new TvPacmanChannel(Session,_assets,_audio,_channelHost), new TvArticleChannel(Session,_assets,_audio,_channelHost)};
            _rewardPage = TvUi.Rect(_screen, "CompletedChannel", 10, 82, 780, 460).gameObject;
            TvUi.Text(_rewardPage.transform, _assets.Font, "ПЕРЕДАЧА ЗАВЕРШЕНА", new Rect(0,40,780,60), 27);
            _reward = TvUi.Text(_rewardPage.transform, _assets.Font, "", new Rect(0,130,780,200), 125);
            PasswordInput = TvUi.Input(_screen, _assets.Font, "Введите код", new Rect(175,555,310,48), 6, value => _audio.Play("passwordKey"));
            _submit = TvUi.Button(_screen,_assets.Font,"Ввод",new Rect(505,555,100,48),()=>Session.SubmitPassword(PasswordInput.text));
            // onEndEdit also fires when the field just loses focus, so the Enter check keeps
            // clicking away from the field from submitting the code.
            PasswordInput.onEndEdit.AddListener(value => { if (Session.IsInteractive && (Keyboard.current?.enterKey.isPressed ?? false)) Session.SubmitPassword(value); });
            _previous = TvUi.Button(_screen,_assets.Font,"←",new Rect(15,555,110,48),()=>Session.Switch(-1));
            _next = TvUi.Button(_screen,_assets.Font,"→",new Rect(655,555,110,48),()=>Session.Switch(1));
            _notice = TvUi.Text(_screen, _assets.Font, "", new Rect(10,607,780,30), 21);
            // 45 lines at 14 px cover 630 of the 640 px screen; they ignore raycasts so clicks
            // reach the channel below.
            for (var y=0;y<45;y++) TvUi.Panel(_screen,"Scanline",new Rect(0,y*14,800,1),new Color(0,0,0,.08f)).raycastTarget=false;
            _dimmer = TvUi.Panel(_screen,"Darkening",new Rect(0,0,800,640),Color.clear); _dimmer.raycastTarget=false;
            _overlay = TvUi.Rect(_screen,"SignalEvent",0,0,800,640);
            // This blocker must stay the overlay's first child, because Tick and Refresh find it
            // with GetChild(0). Only left clicks count toward the attack.
            TvUi.Panel(_overlay,"BlockInput",new Rect(0,0,800,640),new Color(.025f,.02f,.03f,.98f)).gameObject.AddComponent<TvPointer>().Click=e=>{ if(e.button==PointerEventData.InputButton.Left) Session.AttackClick();};
            _noise=TvUi.Art(_overlay,null,new Rect(0,0,800,640),null);
            // The shader is optional; with reduced flicker on, flicker drops to 0 and noise to
            // 0.15 instead of 0.5.
            if (_assets.NoiseShader){ _noiseMaterial=new Material(_assets.NoiseShader); _noiseMaterial.SetFloat("_FlickerAmount",Reduced?0:.025f); _noiseMaterial.SetFloat("_NoiseIntensity",Reduced?.15f:.5f); _noiseMaterial.SetColor("_BaseColor",new Color(.32f,.31f,.33f)); _noise.material=_noiseMaterial;}
            _monster=TvUi.Art(_overlay,_assets.Get("0322"),new Rect(230,150,340,340),TvUi.Crop(550,230,850,850));
            _attackLabel=TvUi.Text(_overlay,_assets.Font,"",new Rect(35,30,730,145),29);
            _tunePanel=TvUi.Rect(_overlay,"Tuning",60,440,680,160).gameObject;
            // Assumes the first two Text components under the panel are the brightness and
            // contrast value labels, in that order.
            Brightness=TvUi.Slider(_tunePanel.transform,_assets.Font,"Яркость",new Rect(0,0,300,70),.1f,_=>_audio.Play("tuning")); Contrast=TvUi.Slider(_tunePanel.transform,_assets.Font,"Контраст",new Rect(380,0,300,70),.9f,_=>_audio.Play("tuning")); var labels=_tunePanel.GetComponentsInChildren<Text>(); _brightnessLabel=labels[0]; _contrastLabel=labels[1];
            _menu=TvUi.Button(_overlay,_assets.Font,"В меню",new Rect(250,535,300,65),ReturnToMenu,false);
            // A penalty shows its notice for 2.5 s; Tick clears it and also shakes the screen
            // while it is visible.
            Session.Changed+=Refresh; Session.Penalized+=(seconds,reason)=>{ _notice.text=$"−{seconds:0} с   {reason}"; _noticeLeft=2.5f;}; Session.Sound+=_audio.Play; _lastPhase=Session.Phase; Refresh();
        }
        public void Tick(float dt)
        {
            if (_returning || Session==null) return;
            Session.Tick(dt);
            // A phase change restarts _phaseClock, which drives the monster frame cycle, the death
            // fade and the victory caption.
            var phase=Session.Phase; if (phase!=_lastPhase){_phaseClock=0;_lastPhase=phase;}
            _phaseClock+=dt;
            // Only the shown, unfinished channel advances; the others stay frozen.
            if (Session.IsInteractive && !Session.IsComplete(Session.Channel)) Channels[Session.Channel].Tick(dt);
            if (Session.Phase==TvPhase.TuneAttack) Session.Tune(Brightness.value,Contrast.value,dt);
            _brightnessLabel.text=$"Яркость {Brightness.value*100:0}%"; _contrastLabel.text=$"Контраст {Contrast.value*100:0}%";
            // Rounds up, so 125.3 s shows 02:06 and the display reaches 00:00 only when no time is
            // left.
            var seconds=Mathf.CeilToInt(Session.TimeLeft); _timer.text=$"{seconds/60:00}:{seconds%60:00}";
            if (_noticeLeft>0){_noticeLeft-=dt;if(_noticeLeft<=0)_notice.text="";}
            _transition=Mathf.Max(0,_transition-dt);
            if (Session.IsInteractive){
                // In the last 15 s the screen darkens linearly from alpha 0 to 0.82, so 7.5 s left
                // gives 0.41; a fresh channel switch (0.2 × 3 = 0.6) wins whenever it is darker.
                var warning=Session.TimeLeft<=15?Mathf.Lerp(.82f,0,Session.TimeLeft/15):0;
                _dimmer.color=new Color(0,0,0,Mathf.Max(warning,_transition*3));
                // During the last 10 s the overlay is shown, but its background is made clear and
                // click-through, so the channel stays playable while the monster rises from y -580
                // at 10 s to -250 at 0 s and is fully opaque from 2 s left.
                if(Session.TimeLeft<=10)
                {
                    _overlay.gameObject.SetActive(true);
                    _noise.gameObject.SetActive(false); _menu.gameObject.SetActive(false);
                    _tunePanel.SetActive(false);
                    _attackLabel.text="";
                    _overlay.GetChild(0).GetComponent<Image>().raycastTarget=false;
                    _overlay.GetChild(0).GetComponent<Image>().color=Color.clear;
                    _monster.gameObject.SetActive(true);
                    _monster.rectTransform.anchoredPosition=new Vector2(230,-(580-((10-Session.TimeLeft)/10)*330));
                    _monster.color=new Color(1,1,1,Mathf.Clamp01((10-Session.TimeLeft)/8));
                }
                _screen.anchoredPosition=new Vector2(560+(Reduced?0:Mathf.Sin(Time.unscaledTime*35)*(_noticeLeft>0?1.5f:0)),-270);
                // Interactive play stops here, so the attack, death and victory animations below
                // never run during play.
                return;
            }
            if (Session.Phase==TvPhase.ClickAttack || Session.Phase==TvPhase.TuneAttack)
            {
                // Cycles three consecutive catalog keys starting at 0322, four frames per second.
                _monster.texture=_assets.Get((322+((int)(_phaseClock*4)%3)).ToString("0000")); _monster.rectTransform.anchoredPosition=new Vector2(230,-150);
                if(Session.Phase==TvPhase.ClickAttack)
                    _attackLabel.text=$"СИГНАЛ ПРОПАДАЕТ\nКликай по экрану: {Session.Clicks} / {Session.Rules.ClickTarget}\n{Session.AttackLeft:0.0} с";
                else
                    _attackLabel.text=$"ВОССТАНОВИ ИЗОБРАЖЕНИЕ\nЯркость около 70% • Контраст около 35%\nУдержи чёткий сигнал 1 с.   {Session.AttackLeft:0.0} с";
                // Fades from alpha 1 toward 0.15 as clicks approach the target; with a target of
                // 20, ten clicks give 0.575.
                if (Session.Phase==TvPhase.ClickAttack)
                    _monster.color=new Color(1,1,1,1-(float)Session.Clicks/Session.Rules.ClickTarget*.85f);
                else
                {
                    // Summed distance from the rule targets. The monster is fully opaque once diff
                    // reaches about 0.67, and the noise intensity equals diff, capped at 1.
                    var diff=Mathf.Abs(Brightness.value-Session.Rules.TuneBrightness)+Mathf.Abs(Contrast.value-Session.Rules.TuneContrast);
                    _monster.color=new Color(.4f+Brightness.value,.4f+Brightness.value,.4f+Brightness.value,Mathf.Clamp01(diff*1.5f));
                    if(_noiseMaterial)_noiseMaterial.SetFloat("_NoiseIntensity",Mathf.Clamp01(diff));
                }
            }
            else if (Session.Phase==TvPhase.Dying)
            {
                // The monster fades out by 2.5 s, and the game returns to the menu at 3 s.
                _attackLabel.text=Session.DeathReason; _monster.color=new Color(1,1,1,Mathf.Clamp01(2.5f-_phaseClock)); if(_phaseClock>=3)ReturnToMenu();
            }
            else if (Session.Phase==TvPhase.Victory)
            {
                _room.texture=_assets.Get("0327");
                _attackLabel.text=_phaseClock<1.8f?"Свет вернулся.":"";
            }
        }
        /// <summary>
        /// Runs on every session change and once at startup. It restores the overlay background,
        /// raycast blocking and monster colour that Tick's last-10-seconds branch overrides.
        /// </summary>
        private void Refresh()
        {
            if (Session == null) return;
            var active=Session.IsInteractive; _next.interactable=_previous.interactable=_submit.interactable=PasswordInput.interactable=active;
            // Clearing the UI selection keeps keyboard focus from staying on a control of the
            // channel that was left.
            if (_shownChannel!=Session.Channel){_shownChannel=Session.Channel;_transition=.2f;EventSystem.current?.SetSelectedGameObject(null);}
            // A completed channel stays hidden, and the reward page with that channel's password
            // character shows instead.
            for (var i=0;i<Channels.Length;i++) Channels[i].SetActive(active&&i==Session.Channel&&!Session.IsComplete(i));
            _channelLabel.text=$"КАНАЛ {Session.Channel+1} / 6"; _letters.text=Session.Letters; _rewardPage.SetActive(active&&Session.IsComplete(Session.Channel)); _reward.text=TvSession.Password[Session.Channel].ToString();
            // The overlay covers the screen in every phase that is not interactive.
            _overlay.gameObject.SetActive(!active); _tunePanel.SetActive(Session.Phase==TvPhase.TuneAttack); _menu.gameObject.SetActive(Session.Phase==TvPhase.Credits);
            var event_ = Session.Phase==TvPhase.ClickAttack || Session.Phase==TvPhase.TuneAttack;
            _attackLabel.rectTransform.sizeDelta=new Vector2(730,event_?145:400); _monster.gameObject.SetActive(event_ || Session.Phase==TvPhase.Dying); _monster.color=Color.white; _noise.gameObject.SetActive(event_ || Session.Phase==TvPhase.Intro);
            var background=_overlay.GetChild(0).GetComponent<Image>();
            background.raycastTarget=true; background.color=Color.black;
            if(Session.Phase==TvPhase.ClickAttack)_attackLabel.text=$"СИГНАЛ ПРОПАДАЕТ\nКликай по экрану: {Session.Clicks} / {Session.Rules.ClickTarget}\n{Session.AttackLeft:0.0} с";
            if(Session.Phase==TvPhase.TuneAttack)_attackLabel.text=$"ВОССТАНОВИ ИЗОБРАЖЕНИЕ\nЯркость около 70% • Контраст около 35%\nУдержи чёткий сигнал 1 с.   {Session.AttackLeft:0.0} с";
            if(Session.Phase==TvPhase.Intro)_attackLabel.text="Свет во всей квартире погас.\nСломанный телевизор включился сам.\n\nШесть минут. Что случится потом?";
            if(Session.Phase==TvPhase.Credits) _attackLabel.text="TV.exe\n\nПередача окончена.\nАвторские материалы команды проекта.\nСписок участников ожидает заполнения.";
            if(Session.Phase == TvPhase.Victory){ _attackLabel.text="Свет вернулся."; _audio.Music("creditsMusic");}
        }
        /// <summary>
        /// Safe to call repeatedly; only the first call reaches the callback.
        /// </summary>
        public void ReturnToMenu(){ if(_returning)return; _returning=true; _returnToMenu?.Invoke(); }
        /// <summary>
        /// Disposes the channels and removes the handlers that point back into this view.
        /// </summary>
        private void OnDestroy(){ if(Channels!=null) foreach(var channel in Channels)channel.Dispose(); if(Session!=null){Session.Changed-=Refresh; if(_audio)Session.Sound-=_audio.Play;} if(_noiseMaterial)Destroy(_noiseMaterial); }
    }

    /// <summary>
    /// Main menu; each sub-page clears _page and draws its own controls.
    /// </summary>
    public sealed class TvMenu : MonoBehaviour
    {
        private TvAssets _assets; private RectTransform _page; private TvAudio _audio; private Action _start;
        /// <summary>
        /// _sketch indexes the sketch gallery, 0 to 8; _canvasRoot is the menu's top canvas object.
        /// </summary>
        private int _sketch; private GameObject _canvasRoot;

        public void Initialize(Action start)
        {
            _assets=Resources.Load<TvAssets>("TvAssets"); _start=start;
            if(!_assets) throw new InvalidOperationException("TV.exe resources have not been configured.");
            _audio=gameObject.AddComponent<TvAudio>(); _audio.Initialize(_assets); _audio.Music("menuMusic");
            // The canvas has no parent, so it is not a child of this object; OnEnable, OnDisable
            // and OnDestroy show, hide and destroy it by hand.
            var c=TvUi.Canvas(null,"TV.exe Menu"); _canvasRoot = c.parent.gameObject;
            TvUi.Art(c,_assets.Get("0316"),new Rect(0,0,1920,1080),null);
            _page=TvUi.Rect(c,"MenuScreen",560,265,800,650); Home();
        }
        public void Home()
        {
            TvUi.Clear(_page);
            TvUi.Text(_page,_assets.Font,"TV.exe",new Rect(0,10,800,95),66);
            var labels=new[]{"Начать","Настройки","Авторы","Эскизы","Выйти"};
            Action[] actions={_start,Settings,Credits,Sketches,Quit};
            // Copying the action into a local lets each button's lambda capture its own entry
            // instead of the shared loop variable.
            for(var i=0;i<labels.Length;i++){var a=actions[i];TvUi.Button(_page,_assets.Font,labels[i],new Rect(220,135+i*70,360,58),()=>{_audio.Play("uiClick");a();},false);}
            TvUi.Text(_page,_assets.Font,"Шесть каналов. Шесть минут.",new Rect(30,530,740,45),23);
        }
        /// <summary>
        /// Shared sub-page frame: clears the panel, adds the title and a back button that rebuilds
        /// Home.
        /// </summary>
        private void Page(string title){TvUi.Clear(_page);TvUi.Text(_page,_assets.Font,title,new Rect(0,0,800,80),38);TvUi.Button(_page,_assets.Font,"← Назад",new Rect(260,560,280,50),Home,false);}
        public void Settings()
        {
            Page("Настройки");
            var keys=new[]{"Master","Music","Effects"}; var names=new[]{"Общая громкость","Музыка","Эффекты и голос"}; 
            // Each slider captures its own key; Music defaults to 0.6 and the others to 0.8, and
            // every change is stored and applied at once.
            for(var i=0;i<3;i++){var key="TV."+keys[i]; TvUi.Slider(_page,_assets.Font,names[i],new Rect(150,95+i*92,500,70),PlayerPrefs.GetFloat(key,i==1?.6f:.8f),v=>{PlayerPrefs.SetFloat(key,v);_audio.RefreshVolume();});}
            // Created with an empty callback, and the listener is added afterward, because the
            // handler must update this button's own label.
            var fs=TvUi.Button(_page,_assets.Font,"",new Rect(115,390,570,55),()=>{},false);
            var fsLabel=fs.GetComponentInChildren<Text>();
            fsLabel.text="Полный экран: "+(Screen.fullScreen?"да":"нет");
            fs.onClick.AddListener(()=>{var value=!Screen.fullScreen;Screen.fullScreen=value;PlayerPrefs.SetInt("TV.Fullscreen",value?1:0);fsLabel.text="Полный экран: "+(value?"да":"нет");});
            var flicker=TvUi.Button(_page,_assets.Font,"",new Rect(115,465,570,55),()=>{},false);
            var label=flicker.GetComponentInChildren<Text>();
            label.text="Снижение мерцания: "+(PlayerPrefs.GetInt("TV.Reduced",1)==1?"да":"нет");
            // Flips the stored flag; a game view reads it for the noise shader only when it
            // initializes.
            flicker.onClick.AddListener(()=>{var value=PlayerPrefs.GetInt("TV.Reduced",1)==0;PlayerPrefs.SetInt("TV.Reduced",value?1:0);label.text="Снижение мерцания: "+(value?"да":"нет");});
        }
        public void Credits(){Page("Авторы");TvUi.Text(_page,_assets.Font,"TV.exe\n\nАвторские рисунки и материалы команды проекта.\n\nИмена участников пока не указаны в документах проекта.",new Rect(65,120,670,320),28);}
        /// <summary>
        /// (+8) % 9 steps back one with wraparound, so 0 goes to 8, and (+1) % 9 takes 8 back to 0;
        /// each step redraws the page.
        /// </summary>
        public void Sketches(){Page("Эскизы");TvUi.Art(_page,_assets.Get((330+_sketch).ToString("0000")),new Rect(20,100,760,427),null);TvUi.Button(_page,_assets.Font,"←",new Rect(30,540,100,55),()=>{_sketch=(_sketch+8)%9;Sketches();},false);TvUi.Button(_page,_assets.Font,"→",new Rect(670,540,100,55),()=>{_sketch=(_sketch+1)%9;Sketches();},false);}
        private static void Quit(){PlayerPrefs.Save();Application.Quit();}
        /// <summary>
        /// Saves prefs whenever the menu is hidden, not only on quit.
        /// </summary>
        private void OnDisable(){PlayerPrefs.Save();if (_canvasRoot) _canvasRoot.SetActive(false);}
        private void OnEnable(){if (_canvasRoot) _canvasRoot.SetActive(true);}
        private void OnDestroy(){if(_canvasRoot)Destroy(_canvasRoot);}
    }

    /// <summary>
    /// Forwards pointer clicks on a UI element to the Click delegate, which the attack overlay and
    /// the mine cells use.
    /// </summary>
    public sealed class TvPointer : MonoBehaviour, IPointerClickHandler
    { public Action<PointerEventData> Click; public void OnPointerClick(PointerEventData data)=>Click?.Invoke(data); }
}
