// Stand-in for the Input System (UnityEngine.InputSystem): InputSystem.actions, the project-wide action asset read from the .inputactions file.
using System;
using System.IO;
using UnityStub;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private const string ActionsFile = "InputSystem_Actions.inputactions";

        private static InputActionAsset _actions;
        private static bool _loaded;

        static InputSystem()
        {
            Loop.Reset += () =>
            {
                _actions = null;
                _loaded = false;
            };
        }

        /// <summary>
        /// The project-wide actions, read on first use from Resources/InputSystem_Actions.inputactions
        /// beside the program, with every action enabled; null when there is no such file.
        /// </summary>
        public static InputActionAsset actions
        {
            get
            {
                if (!_loaded)
                {
                    _loaded = true;
                    var path = Path.Combine(AppContext.BaseDirectory, "Resources", ActionsFile);
                    _actions = File.Exists(path) ? InputActionAsset.FromJson(File.ReadAllText(path)) : null;
                    _actions?.EnableAll();
                }

                return _actions;
            }
        }
    }
}
