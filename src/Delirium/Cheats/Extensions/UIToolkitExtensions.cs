/*
 * Adds an IsFocused check that compares an element with its focus controller's focused element.
 */
using UnityEngine.UIElements;

namespace Delirium.Cheats.Extensions
{
    public static class UIToolkitExtensions
    {
        public static bool IsFocused(this VisualElement element)
        {
            // An element with no focus controller gives null on the left side, so it reports
            // false.
            return element.focusController?.focusedElement == element;
        }
    }
}
