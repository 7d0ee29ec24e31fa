// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements): UIDocument, the component that puts a visual tree on a panel.
namespace UnityEngine.UIElements
{
    /// <summary>
    /// Owns a panel and its root element. The root is on the panel (so its elements have a
    /// focusController) while the component is active and enabled, and off it otherwise.
    /// </summary>
    public class UIDocument : MonoBehaviour
    {
        private Panel _panel;
        private VisualElement _root;

        public VisualElement rootVisualElement => _root ??= new VisualElement();

        private Panel DocumentPanel => _panel ??= new Panel();

        private void OnEnable()
        {
            rootVisualElement.SetRootPanel(DocumentPanel);
        }

        private void OnDisable()
        {
            // Leaving the panel drops its focus.
            DocumentPanel.focusController.focusedElement = null;
            rootVisualElement.SetRootPanel(null);
        }
    }
}
