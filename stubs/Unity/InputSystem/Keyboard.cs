// Stand-in for the Input System (UnityEngine.InputSystem): the Keyboard device and its KeyControl keys, whose states the player sets.
using System;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine.InputSystem.Controls
{
    /// <summary>One key; name is its control name in binding paths ("w", "upArrow", "enter").</summary>
    public class KeyControl
    {
        internal KeyControl(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public bool isPressed { get; internal set; }
    }
}

namespace UnityEngine.InputSystem
{
    using UnityEngine.InputSystem.Controls;

    /// <summary>
    /// The one keyboard. Keys are up until the player presses them; a player reset releases all.
    /// </summary>
    public class Keyboard
    {
        private static readonly Keyboard Instance = new Keyboard();

        /// <summary>The player's key names that differ from the control names.</summary>
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["up"] = "upArrow",
            ["down"] = "downArrow",
            ["left"] = "leftArrow",
            ["right"] = "rightArrow",
        };

        private readonly Dictionary<string, KeyControl> _keys = new Dictionary<string, KeyControl>(StringComparer.OrdinalIgnoreCase);

        static Keyboard()
        {
            Loop.Reset += () =>
            {
                foreach (var key in Instance._keys.Values)
                    key.isPressed = false;
            };
        }

        private Keyboard()
        {
            for (var c = 'a'; c <= 'z'; c++)
                AddKey(c.ToString());
            foreach (var name in new[] { "enter", "space", "escape", "backspace", "upArrow", "downArrow", "leftArrow", "rightArrow" })
                AddKey(name);
        }

        public static Keyboard current => Instance;

        public KeyControl enterKey => _keys["enter"];
        public KeyControl spaceKey => _keys["space"];
        public KeyControl escapeKey => _keys["escape"];
        public KeyControl backspaceKey => _keys["backspace"];
        public KeyControl upArrowKey => _keys["upArrow"];
        public KeyControl downArrowKey => _keys["downArrow"];
        public KeyControl leftArrowKey => _keys["leftArrow"];
        public KeyControl rightArrowKey => _keys["rightArrow"];
        public KeyControl aKey => _keys["a"];
        public KeyControl bKey => _keys["b"];
        public KeyControl cKey => _keys["c"];
        public KeyControl dKey => _keys["d"];
        public KeyControl eKey => _keys["e"];
        public KeyControl fKey => _keys["f"];
        public KeyControl gKey => _keys["g"];
        public KeyControl hKey => _keys["h"];
        public KeyControl iKey => _keys["i"];
        public KeyControl jKey => _keys["j"];
        public KeyControl kKey => _keys["k"];
        public KeyControl lKey => _keys["l"];
        public KeyControl mKey => _keys["m"];
        public KeyControl nKey => _keys["n"];
        public KeyControl oKey => _keys["o"];
        public KeyControl pKey => _keys["p"];
        public KeyControl qKey => _keys["q"];
        public KeyControl rKey => _keys["r"];
        public KeyControl sKey => _keys["s"];
        public KeyControl tKey => _keys["t"];
        public KeyControl uKey => _keys["u"];
        public KeyControl vKey => _keys["v"];
        public KeyControl wKey => _keys["w"];
        public KeyControl xKey => _keys["x"];
        public KeyControl yKey => _keys["y"];
        public KeyControl zKey => _keys["z"];

        /// <summary>
        /// Presses or releases a key by the player's name: "enter", "a".."z", "up", "down", "left",
        /// "right", "space", "escape", "backspace" (control names such as "upArrow" work too).
        /// </summary>
        internal void SetKeyState(string name, bool pressed)
        {
            var key = FindKey(name) ?? throw new ArgumentException($"Unknown key '{name}'.", nameof(name));
            key.isPressed = pressed;
        }

        /// <summary>The key by control name or player name (any case), or null.</summary>
        internal KeyControl FindKey(string name)
        {
            if (name == null)
                return null;
            if (Aliases.TryGetValue(name, out var controlName))
                name = controlName;
            return _keys.TryGetValue(name, out var key) ? key : null;
        }

        private void AddKey(string name) => _keys[name] = new KeyControl(name);
    }
}
