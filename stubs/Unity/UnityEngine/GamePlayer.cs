// Stand-in for the Unity player: boots the game ([RuntimeInitializeOnLoadMethod]), runs frames at 60 a second and
// turns commands into pointer, keyboard and slider input; `screen` describes what is shown and what plays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

namespace UnityStub
{
    public sealed class GamePlayer
    {
        /// <summary>
        /// Each Frame hands the loop this fixed step, whereas Unity's frame times follow the clock.
        /// For example, Wait(1) rounds 1 / (1/60) to 60 frames, and Wait(0.005) rounds 0.3 to no
        /// frame at all.
        /// </summary>
        public const float FrameTime = 1f / 60;
        private static List<MethodInfo> _startMethods;

        public bool Quit => Application.quitRequested;
        public IReadOnlyList<string> Errors => Debug.Errors;

        /// <summary>Boots a fresh game; PlayerPrefs are read from dataPath (a test passes its own folder).</summary>
        public GamePlayer(string dataPath = null)
        {
            Loop.RaiseReset();
            Scene.Clear();
            Resources.Clear();
            EventSystem.current = null;
            Time.time = Time.unscaledTime = 0; Time.frameCount = 0;
            Application.quitRequested = false;
            if (dataPath != null) Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            AudioListener.ResetVolume();
            Debug.Errors.Clear();
            SynchronizationContext.SetSynchronizationContext(new Loop.Context());
            // Every marked method runs here at once, in the order the files were listed, whatever
            // RuntimeInitializeLoadType it names. Unity runs each at its own stage of start-up.
            // They also run again for every new GamePlayer.
            foreach (var method in StartMethods()) method.Invoke(null, null);
            Frame();
        }

        /// <summary>The [RuntimeInitializeOnLoadMethod] methods of the assemblies beside the player that use the engine.</summary>
        private static List<MethodInfo> StartMethods()
        {
            if (_startMethods != null) return _startMethods;
            var assemblies = new List<Assembly>();
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { assemblies.Add(AssemblyLoadContext.Default.LoadFromAssemblyName(AssemblyName.GetAssemblyName(file))); }
                catch (Exception) { /* not a managed assembly */ }
            }
            return _startMethods = assemblies
                .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == typeof(GameObject).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                .ToList();
        }

        public void Frame() { if (!Quit) Loop.Frame(FrameTime); }

        public void Wait(float seconds) { for (var i = 0; i < Math.Round(seconds / FrameTime) && !Quit; i++) Frame(); }

        /// <summary>Runs one command line and gives what it prints.</summary>
        public string Run(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait": Wait(Number(rest)); return "";
                case "click": Click(rest, PointerEventData.InputButton.Left); return "";
                case "rclick": Click(rest, PointerEventData.InputButton.Right); return "";
                // One character goes per frame, handed straight to the focused field, whereas
                // Unity's InputField reads keyboard events during its own update.
                case "type": foreach (var c in rest) { Receiver()?.Type(c); Frame(); } return "";
                case "key": Key(rest, 0); return "";
                case "hold": var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries); Key(args[0], Number(args[1])); return "";
                case "slide":
                    var cut = rest.LastIndexOf(' ');
                    var slider = Find(rest.Substring(0, cut)).GetComponentInChildren<Slider>() ?? throw new ArgumentException($"no slider on {rest.Substring(0, cut)}");
                    slider.value = Number(rest.Substring(cut + 1)); Frame(); return "";
                case "screen": return Describe();
                case "quit": Application.Quit(); return "";
                default: throw new ArgumentException($"unknown command: {parts[0]}");
            }
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        private static ITextReceiver Receiver() =>
            EventSystem.current?.currentSelectedGameObject?.GetComponents<ITextReceiver>().FirstOrDefault(r => r.Focused);

        private void Key(string key, float seconds)
        {
            Keyboard.current.SetKeyState(key, true);
            // Enter and backspace reach the focused field on key-down, before the frame runs,
            // rather than being read by the field from keyboard events as in Unity.
            if (key == "enter") Receiver()?.Enter();
            if (key == "backspace") Receiver()?.Backspace();
            if (seconds > 0) Wait(seconds); else Frame();
            Keyboard.current.SetKeyState(key, false);
        }

        /// <summary>Left or right click at "X Y" (top-left pixels) or at the centre of a target.</summary>
        public void Click(string target, PointerEventData.InputButton button)
        {
            var xy = target.Split(' ');
            Vector2 point;
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                point = new Vector2(x, Screen.height - y);
            else point = ((RectTransform)Find(target).transform).WorldRect().center;
            EventSystem.Click(point, button);
            Frame();
        }

        /// <summary>
        /// An active object by name, or by the text of its label, or a path of names joined by "/" where a child may be
        /// given by its index. Of several matches the one drawn on top wins.
        /// </summary>
        public GameObject Find(string target)
        {
            var parts = target.Split('/');
            var drawn = DrawOrder();
            var found = drawn.LastOrDefault(g => g.name == parts[0])
                        ?? drawn.Where(g => Label(g) == parts[0]).Select(g => LabelOwner(g)).LastOrDefault()
                        ?? throw new ArgumentException($"nothing named {parts[0]} on screen");
            foreach (var part in parts.Skip(1))
            {
                var children = found.transform.Children;
                found = (int.TryParse(part, out var index) && index < children.Count ? children[index] : children.FirstOrDefault(c => c.name == part && c.gameObject.activeInHierarchy))?.gameObject
                        ?? throw new ArgumentException($"no child {part} in {found.name}");
            }
            return found;
        }

        private static string Label(GameObject g) => g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text;

        private static GameObject LabelOwner(GameObject label)
        {
            var parent = label.transform.parent;
            return parent != null && parent.GetComponent<Selectable>() != null ? parent.gameObject : label;
        }

        /// <summary>Active objects in drawing order: canvases by sorting order, then hierarchy order.</summary>
        private static List<GameObject> DrawOrder()
        {
            var all = Scene.All().Where(g => g.activeInHierarchy).ToList();
            return all.Select((g, i) => (g, i)).OrderBy(p => p.g.GetComponentInParent<Canvas>()?.effectiveSortingOrder ?? 0).ThenBy(p => p.i).Select(p => p.g).ToList();
        }

        private static string Box(GameObject g)
        {
            if (g.transform is not RectTransform rt) return "";
            var r = rt.WorldRect();
            return FormattableString.Invariant($"[{r.x:0},{Screen.height - r.y - r.height:0} {r.width:0}x{r.height:0}]");
        }

        private static float Alpha(Graphic g)
        {
            var a = g.color.a;
            for (var t = g.transform; t != null; t = t.parent) if (t.GetComponent<CanvasGroup>() is CanvasGroup cg && cg.enabled) a *= cg.alpha;
            return a;
        }

        private static bool Visible(Graphic g) => g.isActiveAndEnabled && Alpha(g) > 0 && g.transform is RectTransform rt && Shown(rt);

        /// <summary>Whether some of the rect lies on screen and inside the RectMask2D clips above it.</summary>
        private static bool Shown(RectTransform rt)
        {
            var r = rt.WorldRect();
            var view = new Rect(0, 0, Screen.width, Screen.height);
            for (var t = rt.parent; t != null; t = t.parent)
                if (t.GetComponent<RectMask2D>() is RectMask2D m && m.isActiveAndEnabled) view = Intersect(view, ((RectTransform)t).WorldRect());
            var cut = Intersect(view, r);
            return cut.width > 0 && cut.height > 0;
        }

        private static Rect Intersect(Rect a, Rect b)
        {
            float x = Math.Max(a.xMin, b.xMin), y = Math.Max(a.yMin, b.yMin);
            return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, b.xMax) - x), Math.Max(0, Math.Min(a.yMax, b.yMax) - y));
        }

        /// <summary>Sliders and input fields are described whole, and a button with its label.</summary>
        private static bool PartOfControl(GameObject g)
        {
            for (var t = g.transform.parent; t != null; t = t.parent)
                if (t.GetComponent<Selectable>() is Selectable s && (s is Slider || s is InputField || s is TMP_InputField || (s is Button && g.GetComponent<Text>() != null))) return true;
            return false;
        }

        private static string Quote(string text) => "\"" + text.Replace("\n", "\\n") + "\"";

        /// <summary>Texts, buttons, input fields, sliders, pictures and panels in drawing order, then the audio.</summary>
        public string Describe()
        {
            var output = new StringBuilder();
            foreach (var g in DrawOrder())
            {
                if (PartOfControl(g) || (g.GetComponent<Button>() != null && g.transform is RectTransform box && !Shown(box))) continue;
                var graphic = g.GetComponent<Graphic>();
                if (g.GetComponent<Button>() is Button b)
                    output.AppendLine(FormattableString.Invariant($"button {Quote(g.GetComponentsInChildren<Text>().FirstOrDefault()?.text ?? g.name)} {Box(g)}{(b.interactable ? "" : " disabled")}"));
                else if (g.GetComponent<InputField>() is InputField input)
                    output.AppendLine(FormattableString.Invariant($"input {Quote(input.text)}{(input.placeholder is Text p && input.text.Length == 0 ? " placeholder " + Quote(p.text) : "")} {Box(g)}{(input.interactable ? "" : " disabled")}{(input.isFocused ? " focused" : "")}"));
                else if (g.GetComponent<TMP_InputField>() is TMP_InputField tmp)
                    output.AppendLine(FormattableString.Invariant($"input {Quote(tmp.text)} {Box(g)}{(tmp.isFocused ? " focused" : "")}"));
                else if (g.GetComponent<Slider>() is Slider s)
                    output.AppendLine(FormattableString.Invariant($"slider {Quote(g.name)} {s.value:0.00} {Box(g)}"));
                else if (graphic == null || !Visible(graphic)) continue;
                else if (graphic is Text t && t.text.Length > 0)
                    output.AppendLine(FormattableString.Invariant($"text {Quote(t.text)} {Box(g)}"));
                else if (graphic is TMP_Text tt && tt.text.Length > 0)
                    output.AppendLine(FormattableString.Invariant($"text {Quote(tt.text)} {Box(g)}"));
                else if (graphic is RawImage raw && raw.texture)
                    output.AppendLine(FormattableString.Invariant($"picture {raw.texture.name} {Box(g)}{(Alpha(raw) < 1 ? $" alpha {Alpha(raw):0.00}" : "")}"));
                else if (graphic is Image && Alpha(graphic) >= .1f)
                    output.AppendLine(FormattableString.Invariant($"panel {Quote(g.name)} {Box(g)} alpha {Alpha(graphic):0.00}"));
            }
            foreach (var source in Scene.All().SelectMany(g => g.GetComponents<AudioSource>()))
            {
                if (source.isActiveAndEnabled && source.isPlaying)
                    output.AppendLine(FormattableString.Invariant($"audio {source.clip.name} volume {source.volume:0.00}{(source.loop ? " loop" : "")}"));
                foreach (var shot in source.OneShots) output.AppendLine(FormattableString.Invariant($"sound {shot} volume {source.volume:0.00}"));
                source.OneShots.Clear();
            }
            output.AppendLine(FormattableString.Invariant($"listener volume {AudioListener.volume:0.00}"));
            return output.ToString();
        }
    }
}
