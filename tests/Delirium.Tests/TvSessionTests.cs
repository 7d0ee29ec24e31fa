/*
 * Walks the TV session through its phases: a three-second intro, play against a 360-second clock,
 * and a click attack and a tune attack started by the third and fifth completed channel. A clock
 * running out leads to dying, and the right password leads to victory and then credits. Playing()
 * skips the intro; Finish moves to each channel listed and completes it.
 */
using System.Collections.Generic;
using Delirium.Models.TV;
using Xunit;

namespace Delirium.Tests
{
    public class TvSessionTests
    {
        private static TvSession Playing()
        {
            var s = new TvSession();
            s.Tick(3);
            return s;
        }

        private static void Finish(TvSession s, params int[] channels)
        {
            // Switch takes a relative step, so c − Channel lands on channel c.
            foreach (var c in channels) { s.Switch(c - s.Channel); s.Complete(c); }
        }

        [Fact]
        public void Intro_TurnsToPlayingAfterThreeSeconds_WithoutSpendingTime()
        {
            var s = new TvSession();
            s.Tick(2);
            Assert.Equal(TvPhase.Intro, s.Phase);
            // The password is refused during the intro, and the intro's three seconds leave
            // TimeLeft at 360.
            Assert.False(s.SubmitPassword(TvSession.Password));
            s.Tick(1);
            Assert.Equal(TvPhase.Playing, s.Phase);
            Assert.Equal(360, s.TimeLeft);
        }

        [Fact]
        public void ThirdCompletion_StartsClickAttack_EndedBy24Clicks()
        {
            var s = Playing();
            Finish(s, 0, 1);
            // A click outside an attack changes nothing. The attack opens with Clicks at 0 and
            // ends on the 24th click.
            s.AttackClick();
            Assert.Equal(TvPhase.Playing, s.Phase);
            Finish(s, 2);
            Assert.Equal(TvPhase.ClickAttack, s.Phase);
            Assert.Equal(0, s.Clicks);
            for (var i = 0; i < 23; i++) s.AttackClick();
            Assert.Equal(TvPhase.ClickAttack, s.Phase);
            s.AttackClick();
            Assert.Equal(TvPhase.Playing, s.Phase);
        }

        [Theory]
        [InlineData(.8f, .35f)]
        [InlineData(.7f, .25f)]
        public void FifthCompletion_StartsTuneAttack_EndedByHoldingTheTune(float badBrightness, float badContrast)
        {
            var s = Playing();
            Finish(s, 0, 1, 2);
            for (var i = 0; i < 24; i++) s.AttackClick();
            Finish(s, 3);
            Assert.Equal(TvPhase.Playing, s.Phase);
            Finish(s, 4);
            Assert.Equal(TvPhase.TuneAttack, s.Phase);
            // Each theory row puts one setting off tune for 0.1 s between in-tune samples:
            // brightness in the first row, contrast in the second. The attack ends only with the
            // last in-tune call.
            s.Tune(.75f, .3f, .5f);
            s.Tune(badBrightness, badContrast, .1f);
            s.Tune(.7f, .35f, .5f);
            Assert.Equal(TvPhase.TuneAttack, s.Phase);
            s.Tune(.65f, .4f, .5f);
            Assert.Equal(TvPhase.Playing, s.Phase);
        }

        [Theory]
        [InlineData(false, 359.5f, "Время вышло.")]
        [InlineData(true, 9.5f, "Сигнал потерян.")]
        public void RunningOut_Dies_AndFreezes(bool inAttack, float almost, string reason)
        {
            var s = Playing();
            if (inAttack) Finish(s, 0, 1, 2);
            // Without an attack, the 360-second clock runs out with the time's-up reason. In the
            // click attack a 10-second limit runs out first, with the signal-lost reason. Once
            // dying, further ticks leave TimeLeft unchanged.
            s.Tick(almost);
            Assert.NotEqual(TvPhase.Dying, s.Phase);
            s.Tick(.5f);
            Assert.Equal(TvPhase.Dying, s.Phase);
            Assert.Equal(reason, s.DeathReason);
            var left = s.TimeLeft;
            s.Tick(5);
            Assert.Equal(left, s.TimeLeft);
        }

        [Fact]
        public void Password_WinsInAnyCaseWithOuterSpaces_ThenCreditsAfterFourSeconds()
        {
            var s = Playing();
            // Matching ignores case and outer whitespace. Victory lasts 4 s before the credits and
            // spends none of the clock.
            Assert.True(s.SubmitPassword("  icuDid\t"));
            Assert.Equal(TvPhase.Victory, s.Phase);
            s.Tick(3);
            Assert.Equal(TvPhase.Victory, s.Phase);
            s.Tick(1);
            Assert.Equal(TvPhase.Credits, s.Phase);
            Assert.Equal(360, s.TimeLeft);
        }

        [Fact]
        public void Penalties_CostTimeOnlyWhilePlaying_AndZeroKills()
        {
            var s = new TvSession();
            var log = new List<string>();
            s.Penalized += (seconds, reason) => log.Add(seconds + " " + reason);
            // Only the penalty taken while playing and the 10-second wrong-password penalty reach
            // the log and the clock: 360 − 5 − 10 = 345. The intro and attack penalties are
            // dropped. After the attack, a 400-second penalty clamps TimeLeft to 0 and kills the
            // player with the time's-up reason.
            s.Penalize(5, "intro");
            s.Tick(3);
            s.Penalize(5, "playing");
            Assert.False(s.SubmitPassword("ICUDIE"));
            Finish(s, 0, 1, 2);
            s.Penalize(5, "attack");
            Assert.Equal(new[] { "5 playing", "10 Неверный код" }, log);
            Assert.Equal(345, s.TimeLeft);
            for (var i = 0; i < 24; i++) s.AttackClick();
            s.Penalize(400, "all");
            Assert.Equal(0, s.TimeLeft);
            Assert.Equal(TvPhase.Dying, s.Phase);
            Assert.Equal("Время вышло.", s.DeathReason);
        }

        [Theory]
        [InlineData(1, 1)]
        [InlineData(-1, 5)]
        [InlineData(-7, 5)]
        [InlineData(13, 1)]
        public void Switch_WrapsBothWays(int direction, int expected)
        {
            // With six channels, both −1 and −7 wrap from 0 to 5, and 13 wraps to 1.
            var s = Playing();
            s.Switch(direction);
            Assert.Equal(expected, s.Channel);
        }

        [Fact]
        public void Complete_OnlyCurrentChannelAndOnce_RevealsItsLetter()
        {
            var s = Playing();
            var changes = 0;
            s.Changed += () => changes++;
            // Only the current channel, 0 at first, can be completed, and only once, so Changed
            // fires once. Completed channels show their letter and the rest show underscores.
            s.Complete(1);
            s.Complete(0);
            s.Complete(0);
            Assert.Equal(1, s.CompletedCount);
            Assert.Equal(1, changes);
            Finish(s, 3);
            Assert.Equal("I  _  _  D  _  _", s.Letters);
        }
    }
}
