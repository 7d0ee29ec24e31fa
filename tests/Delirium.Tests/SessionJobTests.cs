/*
 * Plays the TV session end to end through the GamePlayer, with every action a text command. Once
 * the intro ends, the TvGameView on the "TV.exe Session" object exposes the session's channel,
 * remaining time and completion. It also exposes the channel models, which the helpers read to
 * pick correct moves. Costs isolates what a command took off the clock beyond the frames that
 * passed. Helpers that finish one channel each are combined to reach the attacks and the endings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Delirium.Models.Minesweeper;
using Delirium.Models.TV;
using Delirium.TV;
using UnityEngine;
using UnityStub;
using Xunit;

namespace Delirium.Tests
{
    /// <summary>The TV session played through the player: clicks, keys, typing and sliders only.</summary>
    public class SessionJobTests : IDisposable
    {
        private const string Done = "ПЕРЕДАЧА ЗАВЕРШЕНА";
        private readonly string _folder = Directory.CreateTempSubdirectory("session").FullName;
        private readonly GamePlayer _p;
        /// <summary>
        /// Set only once the intro has ended, so S and every helper that reads the session must
        /// come after it.
        /// </summary>
        private TvGameView _v;
        private TvSession S => _v.Session;
        private string Screen => _p.Run("screen");

        public SessionJobTests() => _p = new GamePlayer(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        private void Run(params string[] commands) { foreach (var c in commands) _p.Run(c); }

        /// <summary>
        /// Invariant formatting keeps a decimal point in the command whatever the culture, so 7.5
        /// becomes "wait 7.50".
        /// </summary>
        private void Wait(float seconds) => Run(FormattableString.Invariant($"wait {seconds:0.00}"));

        /// <summary>
        /// The intro ends between 2.9 and 3.1 seconds, as the first session test shows; the session
        /// view exists only afterwards.
        /// </summary>
        private void Begin() { Run("click Начать", "wait 3.1"); _v = _p.Find("TV.exe Session").GetComponent<TvGameView>(); }

        private void To(int channel) { while (S.Channel != channel) Run("click →"); }

        /// <summary>Runs a command and checks what it cost and the notice it left.</summary>
        private void Costs(float seconds, string command, string reason = null) => Costs(seconds, () => Run(command), reason);

        /// <summary>
        /// Subtracts the clock's normal run (frames passed times FrameTime) from the drop in
        /// TimeLeft, leaving only the penalty, within 0.01 s. For "wait 4.1" on the typing channel,
        /// the drop is about 14.1 s, of which 4.1 s are frames, leaving 10.
        /// </summary>
        private void Costs(float seconds, Action act, string reason = null)
        {
            var (before, frame) = (S.TimeLeft, Time.frameCount);
            act();
            Assert.InRange(before - S.TimeLeft - (Time.frameCount - frame) * GamePlayer.FrameTime, seconds - .01f, seconds + .01f);
            // The notice must show the cost exactly as passed, such as "−10 с", followed by three
            // spaces and the reason.
            if (reason != null) Assert.Contains($"−{seconds} с   {reason}", Screen);
        }

        /// <summary>The [x,y w h] box of the first screen line that matches.</summary>
        private float[] Box(string pattern)
        {
            // Takes the first matching line and reads every digit run after its last '[', so
            // "[120,40 60x60]" gives 120, 40, 60, 60.
            var line = Screen.Split('\n').First(l => Regex.IsMatch(l, pattern));
            return Regex.Matches(line[line.LastIndexOf('[')..], @"\d+").Select(m => float.Parse(m.Value)).ToArray();
        }

        private void Completed(int channel, string letters)
        {
            var s = Screen;
            Assert.Contains($"text \"{Done}\"", s);
            // A channel's letter is its position in "ICUDID", so channel 3 gives 'D'.
            Assert.Contains($"text \"{"ICUDID"[channel]}\"", s);
            Assert.Contains($"text \"{letters}\"", s);
        }

        /// <summary>
        /// Yields the chosen minesweeper cells as x + 5y, the numbers used in the "Cell n" names;
        /// the query reads the model each time it is enumerated.
        /// </summary>
        private IEnumerable<int> Safe(Func<MinesweeperCell, bool> which) =>
            from c in ((TvMinesChannel)_v.Channels[0]).Model.Cells.Cast<MinesweeperCell>() where which(c) select c.X + c.Y * 5;

        private void Mines()
        {
            // Clicks the first hidden safe cell until the channel completes; the query reruns each
            // round, so cells opened by a flood are skipped.
            To(0);
            while (!S.IsComplete(0)) Run($"click Cell {Safe(c => !c.IsMine && !c.IsRevealed).First()}");
        }

        private void News() { To(1); Run("wait 5", "click Answers/2"); }

        /// <summary>Waits on the article channel until the scrolling letter D is well inside the viewport.</summary>
        private void LetterShown()
        {
            To(5);
            while (!((TvArticleChannel)_v.Channels[5]).LetterVisible) Run("wait 0.1");
            Run("wait 1");
        }

        private void Article() { LetterShown(); Run("click D"); }

        private void Typing()
        {
            var model = ((TvTypingChannel)_v.Channels[2]).Model;
            Run("wait 0.1");
            while (!model.IsFinished)
            {
                // Each word must be on screen before it is typed; the model then moves on to the
                // next word until it is finished.
                Assert.Contains($"text \"{model.CurrentWord.Text}\"", Screen);
                Run("type " + model.CurrentWord.Text);
            }
        }

        /// <summary>A click on the differences art at a point of its source picture (crop 450,250 1040x830).</summary>
        private string Spot(Vector2 source)
        {
            var b = Box("picture 0319");
            // Maps a point of the 1040×830 source crop into the picture's screen box. With a box
            // [100,50 520x415], source (710,458) clicks 100 + 260/1040·520 = 230 and 50 +
            // 208/830·415 = 154.
            return FormattableString.Invariant($"click {b[0] + (source.x - 450) / 1040 * b[2]:0} {b[1] + (source.y - 250) / 830 * b[3]:0}");
        }

        /// <summary>
        /// Reads the channel's private _regions field by reflection, so renaming that field breaks
        /// these tests.
        /// </summary>
        private Rect[,] Regions => (Rect[,])typeof(TvDifferenceChannel).GetField("_regions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_v.Channels[3]);

        private void Differences() { To(3); foreach (var r in Regions) Run(Spot(r.center)); }

        private void Over()
        {
            var s = Screen;
            Assert.Contains("button \"Начать\"", s);
            Assert.Contains("audio menuMusic", s);
            Assert.DoesNotContain("gameMusic", s);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Session_IntroWrapTimerPenaltiesAndTheLastSeconds()
        {
            Run("click Начать", "wait 2.9");
            Assert.Contains("Свет во всей квартире погас.", Screen);
            Run("wait 0.2");
            _v = _p.Find("TV.exe Session").GetComponent<TvGameView>();
            var s = Screen;
            Assert.DoesNotContain("Свет во всей квартире погас.", s);
            Assert.Contains("text \"КАНАЛ 1 / 6\"", s);
            Run("click ←");
            Assert.Contains("text \"КАНАЛ 6 / 6\"", Screen);
            Run("click →");
            Assert.Contains("text \"КАНАЛ 1 / 6\"", Screen);
            Run("wait 2");
            Assert.Contains("text \"05:58\"", Screen);
            Run("click Введите код", "type qwerty");
            Costs(10, "click Ввод", "Неверный код");
            Assert.Contains("text \"05:48\"", Screen);
            while (S.TimeLeft > 25) Run("click Ввод");
            // Wrong codes took 10 s each down to at most 25 s; the wait then leaves 12 s. At that
            // point the darkening panel is at alpha 0.1 and picture 0322 is absent; four seconds
            // later it shows at alpha 0.2.
            Wait(S.TimeLeft - 12);
            s = Screen;
            Assert.Matches("panel \"Darkening\" .* alpha 0.1", s);
            Assert.DoesNotContain("picture 0322", s);
            Run("wait 4");
            Assert.Matches("picture 0322 .* alpha 0.2", Screen);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Minesweeper_RevealFlagMineAndClear()
        {
            Begin();
            // A safe cell with a neighbour count is chosen, and its panel's top-left corner
            // locates the 60×60 text that the reveal adds.
            var cell = Safe(c => !c.IsMine && !c.IsRevealed && c.AdjacentMines > 0).First();
            var box = string.Join(",", Box($"panel \"Cell {cell}\"").Take(2));
            Assert.DoesNotMatch($"text .* \\[{box} 60x60\\]", Screen);
            Costs(0, $"click Cell {cell}");
            Assert.Matches($"text \"[·1-8]\" \\[{box} 60x60\\]", Screen);
            var mines = Safe(c => c.IsMine).ToArray();
            Run($"rclick Cell {mines[0]}");
            Assert.Contains("text \"F\"", Screen);
            // Stepping on a mine costs 10 s and deals a new field, which drops the flag; Mines
            // then solves the new field.
            Costs(10, $"click Cell {mines[1]}", "Мина — новое поле");
            Assert.DoesNotContain("text \"F\"", Screen);
            Mines();
            Completed(0, "I  _  _  _  _  _");
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void News_AnswersAfterFiveSeconds_WrongCosts_ThirdCompletes()
        {
            Begin();
            To(1);
            // At 4.8 s the news voice is playing and the answer picture is not shown yet; by 5.1 s
            // it is.
            Run("wait 4.8");
            var s = Screen;
            Assert.Contains("audio newsVoice", s);
            Assert.DoesNotContain("picture 0315", s);
            Run("wait 0.3");
            Assert.Contains("picture 0315", Screen);
            Costs(10, "click Answers/0", "Неверный след");
            Run("click Answers/2");
            Completed(1, "_  C  _  _  _  _");
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Typing_SlowWordCosts_TypedWordsComplete()
        {
            Begin();
            To(2);
            Assert.Contains("text \"ссора\"", Screen);
            // Leaving the first word untyped for 4.1 s costs 10 s and moves on to word 2 of 6.
            Costs(10, "wait 4.1", "Слово не успело прозвучать");
            Assert.Contains("text \"мука\"", Screen);
            Assert.Contains("text \"2 / 6", Screen);
            Typing();
            Completed(2, "_  _  U  _  _  _");
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Differences_FourPairsComplete_MissCosts_RepeatIsFree()
        {
            Begin();
            To(3);
            // Source point (460,260) lies just inside the crop's corner and costs 5 s as a miss.
            Costs(5, Spot(new Vector2(460, 260)), "Здесь нет отличия");
            var r = Regions;
            // Clicking a region is free, and so is clicking it again; here the count reached 1/4
            // only once r[1,0] was clicked as well.
            Costs(0, Spot(r[0, 0].center));
            Costs(0, Spot(r[0, 0].center));
            Assert.Contains("text \"0 / 4\"", Screen);
            Run(Spot(r[1, 0].center));
            Assert.Contains("text \"1 / 4\"", Screen);
            Differences();
            Completed(3, "_  _  _  D  _  _");
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Maze_KeysSteer_CarCosts_AllDotsComplete()
        {
            Begin();
            To(4);
            var m = ((TvPacmanChannel)_v.Channels[4]).Model;
            var dots = m.Dots.Count;
            var player = Box("picture 0326 .* 20x20");
            Assert.Contains($"Точек:\\n{dots}", Screen);
            Run("hold a 0.7");
            Assert.NotEqual(player, Box("picture 0326 .* 20x20"));
            Assert.Contains($"Точек:\\n{dots - 1}", Screen);
            // Drive at the first car until it hits: the maze then resets its grace time to 4 s.
            Costs(15, () => { for (var g = float.MaxValue; m.Grace <= g;) { g = m.Grace; Run("key " + "dsaw"[Step(m, c => c == m.Cars[0].Cell, false)], "wait 0.05"); } }, "Столкновение — возврат на старт");
            // The loop above keys a step toward the first car every 0.05 s and stops when Grace
            // rises above its previous reading. The crash costs 15 s and puts the player back in
            // the box it started in; dots are then eaten along car-free paths, with directions 0–3
            // mapped to keys d, s, a and w.
            Assert.Equal(player, Box("picture 0326 .* 20x20"));
            while (!S.IsComplete(4)) Run("key " + "dsaw"[Step(m, m.Dots.Contains, true)], "wait 0.05");
            Completed(4, "_  _  _  _  I  _");
            Assert.Empty(_p.Errors);
        }

        /// <summary>First direction of a shortest path from where the player is heading to a goal cell, keeping off the cars.</summary>
        private static int Step(TvMaze m, Predicate<int> goal, bool avoidCars)
        {
            // When avoiding cars, the cells the cars stand on and come from are closed to the
            // search.
            var blocked = avoidCars ? m.Cars.SelectMany(c => new[] { c.Cell, c.From }).ToHashSet() : new HashSet<int>();
            // Maps each reached cell to the first direction taken out of the start. The start
            // holds -1, so a goal at the start itself is never returned.
            var first = new Dictionary<int, int> { [m.Player.Cell] = -1 };
            var queue = new Queue<int>(new[] { m.Player.Cell });
            while (queue.Count > 0)
            {
                var cell = queue.Dequeue();
                if (goal(cell) && first[cell] >= 0) return first[cell];
                for (var d = 0; d < 4; d++)
                {
                    var next = m.Neighbor(cell, d);
                    if (next < 0 || first.ContainsKey(next) || blocked.Contains(next)) continue;
                    first[next] = first[cell] < 0 ? d : first[cell];
                    queue.Enqueue(next);
                }
            }
            // With no reachable goal, the player keeps its current direction.
            return m.Direction;
        }

        [Fact]
        public void Article_LineCosts_LetterDCompletes()
        {
            Begin();
            To(5);
            Assert.DoesNotContain("button \"D\"", Screen);
            LetterShown();
            Assert.Contains("button \"D\"", Screen);
            Costs(5, "click Свет фар. Резкий поворот. Удар.", "Это не буква");
            Run("click D");
            Completed(5, "_  _  _  _  _  D");
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Password_ByButton_WinsThenCreditsReturnToMenu()
        {
            Begin();
            Run("click Введите код", "type icudid", "click Ввод");
            var s = Screen;
            Assert.Contains("text \"Свет вернулся.\"", s);
            Assert.Contains("picture 0327", s);
            Assert.Contains("audio creditsMusic", s);
            Run("wait 4.1");
            s = Screen;
            Assert.Contains("Передача окончена.", s);
            Run("click В меню");
            Over();
        }

        [Fact]
        public void Password_ByEnter_WrongCosts_RightWins()
        {
            Begin();
            Run("click Введите код", "type icudix");
            Costs(10, "key enter", "Неверный код");
            // The field keeps the wrong code, now shown as its label; one backspace and a 'd' turn
            // it into the right code.
            Run("click icudix", "key backspace", "type d", "key enter");
            Assert.Contains("text \"Свет вернулся.\"", Screen);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void ClickAttack_AfterThreeChannels_TooFewClicksLoseTheSignal()
        {
            Begin();
            Mines(); News(); Article();
            Assert.Contains("Кликай по экрану: 0 / 24", Screen);
            for (var i = 0; i < 12; i++) Run("click BlockInput");
            Assert.Contains("Кликай по экрану: 12 / 24", Screen);
            // Finishing three channels started a click attack needing 24 clicks. Twelve are not
            // enough within ten seconds, so the signal is lost and the game returns to the menu
            // 3.1 s later.
            Run("wait 10");
            Assert.Contains("text \"Сигнал потерян.\"", Screen);
            Run("wait 3.1");
            Over();
        }

        [Fact]
        public void Attacks_24ClicksThenTuningAfterFiveChannels_ResumePlay()
        {
            Begin();
            Mines(); News(); Article();
            // Twenty-four clicks end the attack and leave the viewer on channel 6, where the
            // article was finished.
            for (var i = 0; i < 24; i++) Run("click BlockInput");
            var s = Screen;
            Assert.DoesNotContain("СИГНАЛ ПРОПАДАЕТ", s);
            Assert.Contains("text \"КАНАЛ 6 / 6\"", s);
            Differences();
            To(2); Typing();
            // With five channels done the tuning task starts, and these brightness and contrast
            // values clear it after a second.
            Assert.Contains("ВОССТАНОВИ ИЗОБРАЖЕНИЕ", Screen);
            Run("slide Яркость 0.7", "slide Контраст 0.35", "wait 1.1");
            s = Screen;
            Assert.DoesNotContain("ВОССТАНОВИ ИЗОБРАЖЕНИЕ", s);
            Assert.Contains("text \"I  C  U  D  _  D\"", s);
            Assert.Equal(TvPhase.Playing, S.Phase);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Defeat_TimeOut_ReturnsToMenu_ThenAFreshSession()
        {
            Begin();
            To(1);
            Run("wait 5");
            while (S.TimeLeft > 15) Run("click Answers/0");
            // Wrong answers took 10 s each down to at most 15 s; waiting out the rest plus 0.1 s
            // ends the session.
            Wait(S.TimeLeft + .1f);
            Assert.Contains("text \"Время вышло.\"", Screen);
            Run("wait 3.1");
            Over();
            Run("click Начать");
            var s = Screen;
            Assert.Contains("text \"06:00\"", s);
            Assert.Contains("Свет во всей квартире погас.", s);
            Assert.Empty(_p.Errors);
        }
    }
}
