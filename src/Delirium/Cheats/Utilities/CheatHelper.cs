/*
 * Builds UI Toolkit pieces for cheat panels: a styled row container that holds given elements in
 * order, and a small styled text field that forwards each edit to a callback.
 */
using System;
using UnityEngine.UIElements;

namespace Delirium.Cheats.Utilities
{
    public static class CheatHelper
    {
        public static VisualElement CreateHorizontalGroup(params VisualElement[] elements)
        {
            var root = new VisualElement();
            root.AddToClassList("row-container");

            // With no arguments the row is returned empty.
            foreach (var element in elements)
            {
                root.Add(element);
            }

            return root;
        }

        public static TextField CreateInputField(string defaultValue = "", Action<string> callback = null, float width = 100)
        {
            var inputField = new TextField();
            // Setting the start value without notify raises no change event, so creating the field
            // never fires the callback.
            inputField.SetValueWithoutNotify(defaultValue);
            inputField.style.width = width;
            inputField.AddToClassList("small-input-field");
            inputField.AddToClassList("text-field");
            // A null callback leaves the handler doing nothing, so the field still works as plain
            // input.
            inputField.RegisterValueChangedCallback(evt => callback?.Invoke(evt.newValue));

            return inputField;
        }
    }
}
