// Stand-in for the Input System (UnityEngine.InputSystem): InputAction, reading its value from the keyboard through its bindings.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    /// <summary>
    /// An action bound to keyboard keys, directly ("&lt;Keyboard&gt;/space") or through 2D-vector
    /// composites. It reads the current key states while enabled and gives zero while disabled.
    /// Bindings to other devices never actuate (no such device here).
    /// </summary>
    public class InputAction : IDisposable
    {
        private readonly List<string> _keyBindings = new List<string>();
        private readonly List<InputBindingComposite> _composites = new List<InputBindingComposite>();

        internal InputAction(string name, InputActionType type, string expectedControlType, string id)
        {
            this.name = name;
            this.type = type;
            this.expectedControlType = expectedControlType;
            this.id = id;
        }

        public string name { get; }

        public InputActionType type { get; }

        public string expectedControlType { get; }

        internal string id { get; }

        public bool enabled { get; private set; }

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        /// <summary>A disabled copy with the same bindings, belonging to no map.</summary>
        public InputAction Clone()
        {
            var copy = new InputAction(name, type, expectedControlType, id);
            copy._keyBindings.AddRange(_keyBindings);
            copy._composites.AddRange(_composites);
            return copy;
        }

        /// <summary>
        /// Vector2 from the 2D-vector composites (the most actuated one wins, as for a Value action),
        /// float from the direct key bindings (1 while any is held).
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            object value;
            if (typeof(TValue) == typeof(Vector2))
                value = enabled ? ReadVector2() : Vector2.zero;
            else if (typeof(TValue) == typeof(float))
                value = enabled ? ReadFloat() : 0f;
            else
                throw new InvalidOperationException($"Cannot read a value of type {typeof(TValue).Name} from action '{name}'.");
            return (TValue)value;
        }

        /// <summary>Releases the action: it is disabled and reads zero from then on unless enabled again.</summary>
        public void Dispose() => Disable();

        internal void AddKeyBinding(string path) => _keyBindings.Add(path);

        internal void AddComposite(InputBindingComposite composite) => _composites.Add(composite);

        private Vector2 ReadVector2()
        {
            var best = Vector2.zero;
            foreach (var composite in _composites)
            {
                if (!composite.IsVector2)
                    continue;
                var value = composite.ReadVector2();
                if (value.sqrMagnitude > best.sqrMagnitude)
                    best = value;
            }

            return best;
        }

        private float ReadFloat()
        {
            foreach (var path in _keyBindings)
            {
                if (InputBindingComposite.ResolveKey(path)?.isPressed == true)
                    return 1f;
            }

            return 0f;
        }
    }

    /// <summary>
    /// A composite binding ("2DVector", also called "Dpad") with parts up/down/left/right, each a key path.
    /// Digital-normalized: each held direction counts 1, and a diagonal is scaled to length 1.
    /// </summary>
    internal sealed class InputBindingComposite
    {
        private readonly List<(string Part, string Path)> _parts = new List<(string, string)>();
        private readonly string _kind;

        internal InputBindingComposite(string path)
        {
            // "2DVector(mode=...)" names the kind before its parameters.
            var bracket = path.IndexOf('(');
            _kind = (bracket >= 0 ? path.Substring(0, bracket) : path).Trim();
        }

        internal bool IsVector2 =>
            string.Equals(_kind, "2DVector", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(_kind, "Dpad", StringComparison.OrdinalIgnoreCase);

        internal void AddPart(string part, string path) => _parts.Add((part, path));

        internal Vector2 ReadVector2()
        {
            float x = (Held("right") ? 1f : 0f) - (Held("left") ? 1f : 0f);
            float y = (Held("up") ? 1f : 0f) - (Held("down") ? 1f : 0f);
            var value = new Vector2(x, y);
            return x != 0f && y != 0f ? value.normalized : value;
        }

        private bool Held(string part)
        {
            foreach (var (name, path) in _parts)
            {
                if (string.Equals(name, part, StringComparison.OrdinalIgnoreCase) && ResolveKey(path)?.isPressed == true)
                    return true;
            }

            return false;
        }

        /// <summary>The keyboard key of a path such as "&lt;Keyboard&gt;/w"; null for other devices.</summary>
        internal static KeyControl ResolveKey(string path)
        {
            const string prefix = "<Keyboard>/";
            if (path == null || !path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return null;
            return Keyboard.current.FindKey(path.Substring(prefix.Length));
        }
    }
}
