// Stand-in for the Input System (UnityEngine.InputSystem): InputActionAsset, the action maps of a Unity .inputactions JSON file.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Maps of actions with their bindings, as a .inputactions file lists them: "maps", each with
    /// "name", "actions" (name, type, expectedControlType) and "bindings" (action, path, name,
    /// isComposite, isPartOfComposite; the parts follow their composite).
    /// </summary>
    public class InputActionAsset
    {
        private readonly List<(string Name, List<InputAction> Actions)> _maps = new List<(string, List<InputAction>)>();

        private InputActionAsset(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>
        /// The action named "Map/Action", or the first action of that name in any map (any case).
        /// When there is none: null, or an ArgumentException if throwIfNotFound.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null)
                throw new ArgumentNullException(nameof(actionNameOrId));

            var slash = actionNameOrId.IndexOf('/');
            var mapName = slash >= 0 ? actionNameOrId.Substring(0, slash) : null;
            var actionName = slash >= 0 ? actionNameOrId.Substring(slash + 1) : actionNameOrId;
            foreach (var map in _maps)
            {
                if (mapName != null && !Same(map.Name, mapName))
                    continue;
                var action = map.Actions.Find(a => Same(a.name, actionName) || Same(a.id, actionName));
                if (action != null)
                    return action;
            }

            if (throwIfNotFound)
                throw new ArgumentException($"No action named '{actionNameOrId}' in asset '{name}'.", nameof(actionNameOrId));
            return null;
        }

        internal void EnableAll()
        {
            foreach (var map in _maps)
                foreach (var action in map.Actions)
                    action.Enable();
        }

        internal static InputActionAsset FromJson(string json)
        {
            var root = JObject.Parse(json);
            var asset = new InputActionAsset((string)root["name"] ?? string.Empty);
            foreach (var mapToken in root["maps"] ?? new JArray())
            {
                var actions = new List<InputAction>();
                foreach (var actionToken in mapToken["actions"] ?? new JArray())
                {
                    var type = Enum.TryParse((string)actionToken["type"], true, out InputActionType parsed)
                        ? parsed
                        : InputActionType.Button;
                    actions.Add(new InputAction((string)actionToken["name"], type,
                        (string)actionToken["expectedControlType"], (string)actionToken["id"]));
                }

                InputBindingComposite composite = null;
                foreach (var binding in mapToken["bindings"] ?? new JArray())
                {
                    var path = (string)binding["path"] ?? string.Empty;
                    if ((bool?)binding["isPartOfComposite"] == true)
                    {
                        // A part belongs to the composite just before it.
                        composite?.AddPart((string)binding["name"], path);
                        continue;
                    }

                    var actionRef = (string)binding["action"];
                    var action = actions.Find(a => Same(a.name, actionRef) || Same(a.id, actionRef));
                    composite = null;
                    if (action == null)
                        continue;
                    if ((bool?)binding["isComposite"] == true)
                    {
                        composite = new InputBindingComposite(path);
                        action.AddComposite(composite);
                    }
                    else
                    {
                        action.AddKeyBinding(path);
                    }
                }

                asset._maps.Add(((string)mapToken["name"] ?? string.Empty, actions));
            }

            return asset;
        }

        private static bool Same(string a, string b) =>
            a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
