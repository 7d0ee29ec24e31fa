/*
 * Tests the word-typing model on its own. Start begins the first word, TrySubmit checks input
 * against the current word, and Tick counts down that word's limit. Events are raised for started,
 * completed and failed words and for the end of the run. The traces show six words, the first with
 * a 4-second limit.
 */
using System.Collections.Generic;
using Delirium.Models.Typing;
using Xunit;

namespace Delirium.Tests
{
    public class WordTypingModelTests
    {
        private static WordTypingModel Started()
        {
            var m = new WordTypingModel();
            m.Start();
            return m;
        }

        [Theory]
        [InlineData(" ссора\n", TypingSubmitResult.Accepted, 1)]
        [InlineData("Ссора", TypingSubmitResult.Ignored, 0)]
        [InlineData("  ", TypingSubmitResult.Ignored, 0)]
        public void TrySubmit_AcceptsOnlyTheExactTrimmedWord(string input, TypingSubmitResult result, int index)
        {
            var m = Started();
            var done = new List<string>();
            m.OnWordCompleted += w => done.Add(w.Text);
            // Outer whitespace is trimmed, but case must match and blank input is ignored. Only an
            // accepted word moves the index and raises OnWordCompleted.
            Assert.Equal(result, m.TrySubmit(input));
            Assert.Equal(index, m.CurrentIndex);
            Assert.Equal(index, done.Count);
        }

        [Fact]
        public void Timeout_FailsOneWordPerTick_AndMovesOn()
        {
            var m = Started();
            var failed = new List<string>();
            var started = 0;
            m.OnWordFailed += w => failed.Add(w.Text);
            m.OnWordStarted += () => started++;
            // 3.5 s leaves 0.5 of the first word's 4 s. A 100-second tick then fails only that one
            // word and starts the next at its full limit. The start counter only sees starts after
            // it subscribed.
            m.Tick(3.5f);
            Assert.Empty(failed);
            Assert.Equal(.5f, m.CurrentTimeLeft, 3);
            m.Tick(100);
            Assert.Equal(new[] { "ссора" }, failed);
            Assert.Equal(1, started);
            Assert.Equal(1, m.CurrentIndex);
            Assert.Equal(m.CurrentWord.TimeLimit, m.CurrentTimeLeft);
            var finished = 0;
            m.OnFinished += () => finished++;
            // Five more long ticks fail the other five words, which finishes the run and raises
            // OnFinished exactly once.
            for (var i = 0; i < 5; i++) m.Tick(100);
            Assert.Equal(6, failed.Count);
            Assert.True(m.IsFinished);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void LastWord_Completes_AndRaisesAllDoneThenFinished()
        {
            var m = Started();
            var log = new List<string>();
            m.OnAllWordsDone += () => log.Add("done");
            m.OnFinished += () => log.Add("finished");
            var results = new List<TypingSubmitResult>();
            foreach (var w in m.Words)
            {
                m.Tick(.5f);
                // The last word returns Completed and raises OnAllWordsDone before OnFinished.
                // After that, any input is ignored.
                results.Add(m.TrySubmit(w.Text));
                if (!m.IsFinished) Assert.Equal(m.CurrentWord.TimeLimit, m.CurrentTimeLeft);
            }
            Assert.Equal(new[] { TypingSubmitResult.Accepted, TypingSubmitResult.Accepted, TypingSubmitResult.Accepted,
                TypingSubmitResult.Accepted, TypingSubmitResult.Accepted, TypingSubmitResult.Completed }, results);
            Assert.True(m.IsFinished);
            Assert.Equal(new[] { "done", "finished" }, log);
            Assert.Equal(TypingSubmitResult.Ignored, m.TrySubmit("тошнота"));
        }
    }
}
