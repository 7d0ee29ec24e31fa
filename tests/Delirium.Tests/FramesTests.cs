/*
 * Tests the frame module against a booted game. EngineStage starts a GamePlayer in its own
 * temporary folder, finds the GameManager it spawns and writes private serialized fields by
 * reflection, as a prefab would; Module builds a FrameModule on that manager, optionally replacing
 * the settings' frame list first, and initializes it before any Get. The tests cover one frame per
 * type and context, sibling order by priority, the open state, releasing, bad settings, and the
 * fade and bounce appearances, timed with the player's simulated clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Delirium.Controllers.UI.Frames;
using Delirium.Core;
using Delirium.Frames;
using UnityEngine;
using UnityStub;
using Xunit;

namespace Delirium.Tests
{
    /// <summary>A fresh engine per test, and the serialized fields a prefab would set.</summary>
    internal static class EngineStage
    {
        public static GamePlayer Player() => new GamePlayer(Path.Combine(Path.GetTempPath(), "delirium-" + Guid.NewGuid().ToString("N")));

        /// <summary>
        /// The manager is spawned from a prefab, hence the (Clone) in the name it is found by.
        /// </summary>
        public static GameManager Manager(GamePlayer player) => player.Find("GameManager(Clone)").GetComponent<GameManager>();

        public static T Set<T>(T target, string field, object value)
        {
            FieldInfo info = null;
            // DeclaredOnly hides a base class's private fields, so the loop climbs base types
            // until one declares the name; a name no class declares ends in a
            // NullReferenceException after object.
            for (var type = target.GetType(); info == null; type = type.BaseType)
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            info.SetValue(target, value);
            // Returning the target lets calls nest, as Module does for each FrameInfo.
            return target;
        }
    }

    public class ProbeFrame : Frame
    {
        public int Disposals { get; private set; }
        protected override void DisposeCore() => Disposals++;
    }

    public class FramesTests
    {
        /// <summary>A module of its own over the booted game's manager, optionally with other frame entries.</summary>
        private static IFrameModule Module(GameManager manager, params (string type, GameObject prefab)[] entries)
        {
            // Each entry becomes a FrameInfo with its type name and prefab, and the list replaces
            // the manager's settings for this test.
            if (entries.Length > 0)
                EngineStage.Set(manager.Context.FramesSettings, "_frames", entries
                    .Select(e => EngineStage.Set(EngineStage.Set(new FramesSettings.FrameInfo(), "_type", e.type), "_framePrefab", e.prefab)).ToList());
            var module = new FrameModule(manager);
            module.Initialize();
            return module;
        }

        [Fact]
        public void Get_OneInstancePerContext_UnderTheCanvas_OrderedByPriority()
        {
            var manager = EngineStage.Manager(EngineStage.Player());
            var frames = Module(manager);
            var transition = frames.Get<TransitionFrame>();
            var menu = frames.Get<MainMenuFrame>();
            Assert.Same(menu, frames.Get<MainMenuFrame>());
            var other = new DefaultFrameContext();
            var second = frames.Get<MainMenuFrame>(other);
            Assert.NotSame(menu, second);
            Assert.Same(second, frames.Get<MainMenuFrame>(other));
            // Frames are placed under the manager's frames canvas.
            Assert.Same(manager.Context.FramesCanvas.transform, menu.transform.parent);
            // Created first, the transition is still moved above the later, lower frames.
            Assert.True(transition.transform.GetSiblingIndex() > Math.Max(menu.transform.GetSiblingIndex(), second.transform.GetSiblingIndex()));

            IComparer<IPriority> comparer = new PriorityComparer();
            Assert.True(comparer.Compare(menu, transition) < 0);
            Assert.True(comparer.Compare(transition, menu) > 0);
            // Equal priorities compare as 0, and so does a null on either side.
            Assert.Equal(0, comparer.Compare(menu, second));
            Assert.Equal(0, comparer.Compare(null, transition));
            Assert.Equal(0, comparer.Compare(transition, null));
        }

        [Fact]
        public void IsOpened_FollowsShowAndHide_AndTheDefaultAppearanceTogglesTheObject()
        {
            var frames = Module(EngineStage.Manager(EngineStage.Player()));
            var context = new DefaultFrameContext();
            var menu = frames.Get<MainMenuFrame>(context);
            Assert.False(frames.IsOpened<MainMenuFrame>());
            menu.Show();
            // Show turns the frame on and marks both its type and its context as opened; Hide
            // undoes all three.
            Assert.True(frames.IsOpened<MainMenuFrame>() && frames.IsOpened(context) && menu.gameObject.activeSelf);
            menu.Hide();
            Assert.False(frames.IsOpened<MainMenuFrame>() || frames.IsOpened(context) || menu.gameObject.activeSelf);
            // A context never shown is not opened.
            Assert.False(frames.IsOpened<TransitionFrame>() || frames.IsOpened(new DefaultFrameContext()));
        }

        [Fact]
        public void ReleaseFrames_DisposesAndDestroysAllButTheTransition()
        {
            var player = EngineStage.Player();
            var prefab = new GameObject("Probe", typeof(RectTransform));
            prefab.AddComponent<ProbeFrame>();
            // The settings hold only the transition, with no prefab, and ProbeFrame with the
            // prefab built above.
            var frames = Module(EngineStage.Manager(player), ("TransitionFrame", null), ("ProbeFrame", prefab));
            var transition = frames.Get<TransitionFrame>();
            var probe = frames.Get<ProbeFrame>();
            frames.ReleaseFrame<TransitionFrame>();
            frames.ReleaseFrames();
            // After one simulated frame the released probe, disposed once, compares equal to null,
            // while both release calls left the transition in place.
            player.Frame();
            Assert.Equal(1, probe.Disposals);
            Assert.True(probe == null);
            Assert.True(transition != null);
            Assert.Same(transition, frames.Get<TransitionFrame>());
            var again = frames.Get<ProbeFrame>();
            // Getting a released type builds a new instance.
            Assert.True(again != null && again != probe);
        }

        [Fact]
        public void Initialize_UnknownTypeThrows_MissingPrefabIsLoggedAndSkipped()
        {
            var player = EngineStage.Player();
            var manager = EngineStage.Manager(player);
            var frames = Module(manager, ("GameOverFrame", null), ("MainMenuFrame", null), ("MainMenuFrame", null));
            // A missing prefab is logged naming the type and Get then gives null; a repeated
            // MainMenuFrame entry is accepted.
            Assert.Contains(player.Errors, e => e.Contains("GameOverFrame"));
            Assert.Null(frames.Get<GameOverFrame>());
            Assert.NotNull(frames.Get<MainMenuFrame>());
            // An unknown type name throws exactly Exception, the type Assert.Throws checks.
            Assert.Throws<Exception>(() => Module(manager, ("NoSuchFrame", null)));
        }

        [Fact]
        public void FadedAppearance_FadesIn_AndDeactivatesOnlyWhenTheFadeOutCompletes()
        {
            var player = EngineStage.Player();
            var go = new GameObject("Faded", typeof(RectTransform));
            var group = go.AddComponent<CanvasGroup>();
            var faded = EngineStage.Set(go.AddComponent<FadedAppearance>(), "_canvasGroup", group);
            IFrameAppearanceStrategy appearance = faded;
            go.SetActive(false);
            appearance.Show();
            Assert.True(go.activeSelf);
            // Show activates the object at once and starts from alpha 0.
            Assert.Equal(0f, group.alpha);
            player.Wait(.25f);
            // At 0.25 s the fade is under way and by 0.55 s alpha reaches 1.
            Assert.InRange(group.alpha, .1f, .99f);
            player.Wait(.3f);
            Assert.Equal(1f, group.alpha);

            appearance.Hide();
            player.Wait(.25f);
            // Hide keeps the object on while fading; by 0.55 s it is off with alpha 0.
            Assert.True(go.activeSelf);
            player.Wait(.3f);
            Assert.False(go.activeSelf);
            Assert.Equal(0f, group.alpha);

            // A Show during the fade-out, or a Dispose, stops the pending deactivation.
            appearance.Show();
            player.Wait(.6f);
            appearance.Hide();
            // One frame into the fade-out, Show takes over before the object is switched off.
            player.Frame();
            appearance.Show();
            player.Wait(.6f);
            Assert.True(go.activeSelf && group.alpha == 1f);
            appearance.Hide();
            player.Frame();
            ((IDisposable)faded).Dispose();
            player.Wait(.6f);
            // Dispose one frame into a fade-out leaves the object on.
            Assert.True(go.activeSelf);
        }

        [Fact]
        public void BounceAppearance_PlaysTheScalesInTurn_AndHideDeactivatesAtTheEnd()
        {
            var player = EngineStage.Player();
            var go = new GameObject("Bounce", typeof(RectTransform));
            var root = new GameObject("Root", typeof(RectTransform)).transform;
            root.SetParent(go.transform, false);
            IFrameAppearanceStrategy bounce = go.AddComponent<BounceAppearance>();
            EngineStage.Set(bounce, "_root", root);
            EngineStage.Set(bounce, "_appearValues", new[] { new Vector3(2, 2, 2), new Vector3(3, 3, 3) });
            // Appearing scales to 2 then 3; disappearing to 2 then 0.
            EngineStage.Set(bounce, "_disappearValues", new[] { new Vector3(2, 2, 2), Vector3.zero });
            go.SetActive(false);
            bounce.Show();
            Assert.True(go.activeSelf);
            player.Wait(.25f);
            // At 0.25 s the first step has reached 2, to three decimals, and by 0.6 s the last
            // value is held.
            Assert.Equal(2f, root.localScale.x, 3);
            player.Wait(.35f);
            Assert.Equal(new Vector3(3, 3, 3), root.localScale);
            bounce.Hide();
            player.Wait(.25f);
            Assert.True(go.activeSelf);
            Assert.Equal(2f, root.localScale.x, 3);
            player.Wait(.35f);
            // At 0.6 s after Hide the object is off and the scale is zero.
            Assert.False(go.activeSelf);
            Assert.Equal(Vector3.zero, root.localScale);

            // A Show during the disappearing stops the pending deactivation.
            bounce.Show();
            player.Wait(.6f);
            bounce.Hide();
            player.Frame();
            bounce.Show();
            player.Wait(.6f);
            Assert.True(go.activeSelf);
            Assert.Equal(new Vector3(3, 3, 3), root.localScale);

            EngineStage.Set(bounce, "_appearValues", new Vector3[0]);
            // With no appear values Show fails on the first index.
            Assert.Throws<IndexOutOfRangeException>(() => bounce.Show());
        }
    }
}
