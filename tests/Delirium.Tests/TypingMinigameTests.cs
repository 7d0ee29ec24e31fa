/*
 * Builds the fourth-channel typing view as its prefab would be and drives its controller through
 * simulated typing, direct text changes and ticks. The labels and the field go into private fields
 * through EngineStage.Set, which returns its target so the calls chain. The traces give the first
 * word 4 s and the second 3 s, with the timer shown to one decimal.
 */
using Delirium.Core.Battle.Channels.ChannelImplementationControllers;
using Delirium.Core.Battle.Channels.ChannelsImplementation;
using Delirium.Core.Battle.Typing;
using TMPro;
using UnityEngine;
using UnityStub;
using Xunit;

namespace Delirium.Tests
{
    public class TypingMinigameTests
    {
        private sealed class Channel
        {
            public GamePlayer Player;
            public FourthChannelForTypingController Controller;
            public TMP_Text Word, Timer;
            public TMP_InputField Field;
        }

        /// <summary>A typing channel view wired as its prefab would be; the controller initialized and enabled.</summary>
        private static Channel Enabled()
        {
            var c = new Channel { Player = EngineStage.Player() };
            var view = new GameObject("Channel4", typeof(RectTransform)).AddComponent<FourthChannelForTypingView>();
            var typing = Part<TypingView>("Typing", view.transform);
            c.Word = Part<TextMeshProUGUI>("Word", typing.transform);
            c.Timer = Part<TextMeshProUGUI>("Timer", typing.transform);
            c.Field = Part<TMP_InputField>("Field", typing.transform);
            // The innermost call runs first. Each Set returns the TypingView for the next call,
            // and the finished TypingView then goes into the channel view.
            EngineStage.Set(EngineStage.Set(EngineStage.Set(typing, "_wordLabel", c.Word), "_timerLabel", c.Timer), "_inputField", c.Field);
            EngineStage.Set(view, "_typingView", typing);
            c.Controller = new FourthChannelForTypingController(view);
            // Initialize gets null here. After Enable, the first word is shown and the field has
            // focus.
            c.Controller.Initialize(null);
            c.Controller.Enable();
            return c;
        }

        private static T Part<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void TypingTheShownWord_AdvancesToTheNext_AndTheTimerCountsDown()
        {
            var c = Enabled();
            Assert.Equal("ссора", c.Word.text);
            Assert.True(c.Field.isFocused);
            // An exact match moves on to the next word and clears the field. One second later the
            // new word's 3 s show as 2.0.
            c.Player.Run("type ссора");
            Assert.Equal("мука", c.Word.text);
            Assert.Equal("", c.Field.text);
            c.Controller.Tick(1f);
            Assert.Equal("2.0", c.Timer.text);
        }

        [Fact]
        public void OnlyTheExactWordCounts_ATimeoutMovesOn_AndEnableRestartsTheRun()
        {
            var c = Enabled();
            c.Field.text = "ссор";
            // A prefix and a wrong-case entry both leave the word in place. After 4 s in total the
            // timeout moves on and the timer shows a fresh 3.0.
            c.Field.text = "Ссора";
            Assert.Equal("ссора", c.Word.text);
            c.Controller.Tick(3.5f);
            Assert.Equal("0.5", c.Timer.text);
            c.Controller.Tick(.5f);
            Assert.Equal(("мука", "3.0"), (c.Word.text, c.Timer.text));
            c.Field.text = "мука";
            Assert.Equal("кровь", c.Word.text);
            // Calling Enable again restarts the run from the first word.
            c.Controller.Enable();
            Assert.Equal("ссора", c.Word.text);
        }

        [Fact]
        public void Disable_StopsInput()
        {
            var c = Enabled();
            c.Controller.Disable();
            // After Disable, simulated typing leaves the field empty, and even setting its text
            // directly no longer moves on to the next word.
            Assert.False(c.Field.interactable || c.Field.isFocused);
            c.Player.Run("type ссора");
            Assert.Equal("", c.Field.text);
            c.Field.text = "ссора";
            Assert.Equal("ссора", c.Word.text);
        }
    }
}
