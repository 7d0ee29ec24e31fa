/*
 * Plays the main menu through a GamePlayer that takes text commands such as "screen", "click" and
 * "slide" and answers with a text dump of the scene, one element per line, which the tests search.
 * Each test gets its own temporary folder and player. The player is built in the constructor, and
 * Dispose deletes the folder with its contents. The settings test opens a second player on the
 * same folder to read back what the first one saved on exit.
 */
using System;
using System.IO;
using UnityStub;
using Xunit;

namespace Delirium.Tests
{
    /// <summary>The menu played through the player, from the real start.</summary>
    public class MenuJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty folder and
        /// no saved prefs.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("menu").FullName;
        private readonly GamePlayer _p;

        public MenuJobTests() => _p = new GamePlayer(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Runs "screen" on each read, so the dump reflects every command run before it.
        /// </summary>
        private string Screen => _p.Run("screen");

        [Fact]
        public void Start_ShowsHomePageWithMenuMusic()
        {
            var s = Screen;
            Assert.Contains("text \"TV.exe\"", s);
            foreach (var b in new[] { "Начать", "Настройки", "Авторы", "Эскизы", "Выйти" }) Assert.Contains($"button \"{b}\"", s);
            Assert.Contains("text \"Шесть каналов. Шесть минут.\"", s);
            // Before any setting changes, the menu music plays at 0.60, the same value the music
            // slider first shows.
            Assert.Contains("audio menuMusic volume 0.60 loop", s);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Settings_SlidersAndTogglesApplyAndSurviveARestart()
        {
            var p = _p;
            p.Run("click Настройки");
            Assert.Contains("slider \"Музыка\" 0.60", p.Run("screen"));
            p.Run("slide Общая громкость 0.4"); p.Run("slide Музыка 0.3"); p.Run("slide Эффекты и голос 0.5");
            p.Run("click Полный экран: да"); p.Run("click Снижение мерцания: да");
            var s = p.Run("screen");
            // Music volume follows the music slider alone (0.30), while the overall slider sets
            // the listener volume (0.40).
            Assert.Contains("audio menuMusic volume 0.30 loop", s);
            Assert.Contains("listener volume 0.40", s);
            // After a click, each toggle's label reads "нет" instead of "да", so any later click
            // must use the new label.
            Assert.Contains("button \"Полный экран: нет\"", s);
            Assert.Contains("button \"Снижение мерцания: нет\"", s);
            p.Run("click ← Назад");
            p.Run("click Выйти");
            // The click sound plays at 0.50, the value set on the effects and voice slider.
            Assert.Contains("sound uiClick volume 0.50", p.Run("screen"));
            Assert.True(p.Quit);
            Assert.Empty(p.Errors);

            // A fresh player on the same folder loads the prefs written at exit, so every changed
            // value must reappear here.
            p = new GamePlayer(_folder);
            p.Run("click Настройки");
            s = p.Run("screen");
            foreach (var line in new[] { "slider \"Общая громкость\" 0.40", "slider \"Музыка\" 0.30", "slider \"Эффекты и голос\" 0.50",
                         "button \"Полный экран: нет\"", "button \"Снижение мерцания: нет\"", "audio menuMusic volume 0.30 loop", "listener volume 0.40" })
                Assert.Contains(line, s);
            p.Run("click ← Назад");
            Assert.Contains("button \"Начать\"", p.Run("screen"));
            Assert.Empty(p.Errors);
        }

        [Fact]
        public void Authors_ShowsTheAuthorsText()
        {
            _p.Run("click Авторы");
            var s = Screen;
            Assert.Contains("text \"Авторы\"", s);
            Assert.Contains("Авторские рисунки и материалы команды проекта.", s);
            Assert.Contains("button \"← Назад\"", s);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Sketches_StepForwardAndWrapBackward()
        {
            _p.Run("click Эскизы");
            Assert.Contains("picture 0330", Screen);
            _p.Run("click →");
            Assert.Contains("picture 0331", Screen);
            _p.Run("click ←"); _p.Run("click ←");
            var s = Screen;
            // Two steps back from 0331 pass 0330 and wrap round to 0338.
            Assert.Contains("picture 0338", s);
            Assert.DoesNotContain("picture 0330", s);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Exit_SavesPrefsAndEndsThePlayer()
        {
            // No prefs file exists at start; clicking the exit button writes it.
            Assert.False(File.Exists(Path.Combine(_folder, "PlayerPrefs.json")));
            _p.Run("click Выйти");
            Assert.True(File.Exists(Path.Combine(_folder, "PlayerPrefs.json")));
            Assert.True(_p.Quit);
            Assert.Empty(_p.Errors);
        }

        [Fact]
        public void Begin_ReplacesTheMenuWithTheSessionIntro()
        {
            _p.Run("click Начать");
            var s = Screen;
            Assert.DoesNotContain("button \"Настройки\"", s);
            Assert.DoesNotContain("menuMusic", s);
            Assert.Contains("Свет во всей квартире погас.", s);
            Assert.Contains("text \"06:00\"", s);
            Assert.Contains("audio gameMusic volume 0.60 loop", s);
            Assert.Empty(_p.Errors);
        }
    }
}
