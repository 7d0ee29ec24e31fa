/*
 * Checks the shared Unity extension methods and the cheat-window UI helpers against the engine
 * stubs these tests run on. Each test starts with EngineStage.Player(). The tween test keeps its
 * result and calls Wait on it to let simulated time pass. Objects come from Node, and private
 * fields the code reads are filled through EngineStage.Set before the component starts.
 */
using Delirium.Cheats;
using Delirium.Cheats.Extensions;
using Delirium.Cheats.Utilities;
using Delirium.Shared;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Xunit;

namespace Delirium.Tests
{
    public class SharedUnityTests
    {
        /// <summary>
        /// Always adds a RectTransform, so its transform can later be cast to RectTransform.
        /// Parenting with worldPositionStays false keeps local values as given, and a null parent
        /// leaves the object at the scene root.
        /// </summary>
        private static GameObject Node(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        [Fact]
        public void ToI2Localize_TranslatesOrFallsBackToTheTerm()
        {
            EngineStage.Player();
            LocalizationManager.Terms["Menu/Start"] = "Начать";
            LocalizationManager.Terms["Menu/Empty"] = "";
            // A filled term translates. An empty translation falls back to the term itself, and so
            // does an unknown term.
            Assert.Equal("Начать", "Menu/Start".ToI2Localize());
            Assert.Equal("Menu/Empty", "Menu/Empty".ToI2Localize());
            Assert.Equal("Menu/Missing", "Menu/Missing".ToI2Localize());
        }

        [Fact]
        public void FindChild_DepthFirstFirstMatch_InactiveAndSelfIncluded()
        {
            EngineStage.Player();
            var root = Node("Root", null).transform;
            var hidden = Node("Hidden", root, false);
            var deep = Node("Target", hidden.transform);
            // This Target is added after the one under the inactive Hidden node, yet the deeper
            // one is returned. So the search is depth first, takes the first match, enters
            // inactive children and also matches the root itself.
            Node("Target", root);
            Assert.Same(deep, root.FindChild("Target"));
            Assert.Same(hidden, root.FindChild("Hidden"));
            Assert.Same(root.gameObject, root.FindChild("Root"));
            Assert.Null(root.FindChild("None"));
        }

        [Fact]
        public void PositionSetters_ChangeOnlyTheirAxis()
        {
            EngineStage.Player();
            var parent = Node("Parent", null).transform;
            parent.position = new Vector3(10, 20, 30);
            var child = Node("Child", parent).transform;
            child.localPosition = new Vector3(1, 2, 3);
            // These setters work in world space. The child starts at world (11, 22, 33), from
            // local (1, 2, 3) under (10, 20, 30), so setting X and Y must leave Z at 33.
            child.SetPositionX(-5);
            child.SetPositionY(7);
            Assert.Equal(new Vector3(-5, 7, 33), child.position);
            child.SetPositionZ(0);
            Assert.Equal(new Vector3(-5, 7, 0), child.position);

            // The cast holds because Node added a RectTransform. Each anchored setter changes one
            // axis of anchoredPosition and keeps the other.
            var rect = (RectTransform)child;
            rect.anchoredPosition = new Vector2(4, 6);
            rect.SetAnchoredPositionX(9);
            Assert.Equal(new Vector2(9, 6), rect.anchoredPosition);
            rect.SetAnchoredPositionY(-1);
            Assert.Equal(new Vector2(9, -1), rect.anchoredPosition);
        }

        [Fact]
        public void VectorAndColorExtensions_ReplaceOneComponent()
        {
            EngineStage.Player();
            // WithX and WithY on a Vector2 return a Vector3 whose Z is 0.
            Assert.Equal(new Vector3(5, 2, 0), new Vector2(1, 2).WithX(5));
            Assert.Equal(new Vector3(1, 5, 0), new Vector2(1, 2).WithY(5));
            var v = new Vector3(1, 2, 3);
            Assert.Equal((new Vector3(5, 2, 3), new Vector3(1, 5, 3), new Vector3(1, 2, 5)), (v.WithX(5), v.WithY(5), v.WithZ(5)));
            Assert.Equal(new Vector2(1.5f, -2), new System.Numerics.Vector2(1.5f, -2).ToUnity());
            Assert.Equal(new System.Numerics.Vector2(1.5f, -2), new Vector2(1.5f, -2).ToNumerics());

            var colour = new Color(1, 0, 0, 1);
            // Color is a struct, so WithA returns a changed copy and the original alpha stays 1.
            Assert.Equal(new Color(1, 0, 0, .5f), colour.WithA(.5f));
            Assert.Equal(1f, colour.a);
        }

        [Fact]
        public void GetOrAddComponent_NoDuplicates_AndInstantiateClonesUnderTheParent()
        {
            EngineStage.Player();
            var go = Node("Source", null);
            var group = go.GetOrAddComponent<CanvasGroup>();
            Assert.Same(group, go.GetOrAddComponent<CanvasGroup>());
            Assert.Single(go.GetComponents<CanvasGroup>());

            var parent = Node("Parent", null).transform;
            var clone = go.Instantiate<CanvasGroup>(parent);
            Assert.NotSame(group, clone);
            Assert.Same(parent, clone.transform.parent);
            // A component the source lacks gives null, yet the child count of 2 shows the clone is
            // still created under the parent.
            Assert.Null(go.Instantiate<Image>(parent));
            Assert.Equal(2, parent.childCount);
        }

        [Fact]
        public void Abort_KillsWithoutCompleting_AndIsNullSafe()
        {
            var player = EngineStage.Player();
            var group = Node("Group", null).AddComponent<CanvasGroup>();
            var completed = false;
            var tween = group.DOFade(0, 1).OnComplete(() => completed = true);
            player.Wait(.25f);
            // The fade is killed a quarter of the way through a one-second run. Waiting past its
            // end must not run the callback or reach alpha 0.
            tween.Abort();
            player.Wait(1);
            Assert.False(completed || tween.IsActive());
            Assert.InRange(group.alpha, .1f, .99f);
            // A second Abort on the killed tween and an Abort on a null tween must both return
            // without throwing.
            tween.Abort();
            ((Tween)null).Abort();
        }

        [Fact]
        public void CreateHorizontalGroup_IsARowContainerOfTheElementsInOrder()
        {
            EngineStage.Player();
            VisualElement a = new TextField(), b = new VisualElement();
            var row = CheatHelper.CreateHorizontalGroup(a, b);
            Assert.True(row.ClassListContains("row-container"));
            Assert.Equal(2, row.childCount);
            Assert.True(row[0] == a && row[1] == b && a.parent == row);
        }

        [Fact]
        public void CreateInputField_SetsTheValueSilently_ThenNotifiesChanges()
        {
            EngineStage.Player();
            var seen = new System.Collections.Generic.List<string>();
            var field = CheatHelper.CreateInputField("5", seen.Add, 150);
            // The initial value is set without calling the callback, so only the later change
            // reports "6". Width comes from the third argument; with no arguments the default is
            // 100.
            Assert.Equal("5", field.value);
            Assert.Empty(seen);
            field.value = "6";
            Assert.Equal(new[] { "6" }, seen);
            Assert.Equal(150f, field.style.width.value.value);
            Assert.True(field.ClassListContains("small-input-field") && field.ClassListContains("text-field"));

            var plain = CheatHelper.CreateInputField();
            plain.value = "x";
            Assert.Equal(("x", 100f), (plain.value, plain.style.width.value.value));
        }

        [Fact]
        public void IsFocused_OnlyOnAPanel_AfterFocus()
        {
            EngineStage.Player();
            var field = new TextField();
            field.Focus();
            // Focus called before the field is on a panel does not count, and attaching it is not
            // enough either. Only a Focus call after attaching counts, and disabling the document
            // clears it.
            Assert.False(field.IsFocused());
            var document = Node("Document", null).AddComponent<UIDocument>();
            document.rootVisualElement.Add(field);
            Assert.False(field.IsFocused());
            field.Focus();
            Assert.True(field.IsFocused());
            document.enabled = false;
            Assert.False(field.IsFocused());
        }

        [Fact]
        public void RuntimeCheatWindow_StartsSwitchedOff()
        {
            EngineStage.Player();
            // The object starts inactive so _uiDocument can be filled before the window's startup
            // runs on activation. After startup, both the window and its document are disabled and
            // the root has no panel, even when no document was assigned.
            var go = Node("Cheats", null, false);
            var document = go.AddComponent<UIDocument>();
            var window = EngineStage.Set(go.AddComponent<RuntimeCheatWindow>(), "_uiDocument", document);
            go.SetActive(true);
            Assert.False(window.enabled || document.enabled);
            Assert.Null(document.rootVisualElement.panel);

            var bare = Node("Bare", null).AddComponent<RuntimeCheatWindow>();
            Assert.False(bare.enabled);
        }
    }
}
