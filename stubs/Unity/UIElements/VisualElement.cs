// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements): VisualElement, its tree, class list, inline style, focus and callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in TEventType>(TEventType evt);

    /// <summary>
    /// A node of a UI Toolkit tree. It belongs to the panel of the root it is added under, and has
    /// no panel (and no focusController) while detached.
    /// </summary>
    public class VisualElement
    {
        private readonly List<VisualElement> _children = new List<VisualElement>();
        private readonly List<string> _classes = new List<string>();
        private readonly List<Delegate> _callbacks = new List<Delegate>();
        private IPanel _ownPanel;

        public VisualElement parent { get; private set; }

        public int childCount => _children.Count;

        public VisualElement this[int index] => _children[index];

        /// <summary>The panel of the tree root, or null when the tree is not attached to one.</summary>
        public IPanel panel => _ownPanel ?? parent?.panel;

        public FocusController focusController => panel?.focusController;

        /// <summary>Whether Focus() can make this element the focused one; false for a plain element.</summary>
        public bool focusable { get; set; }

        public IStyle style { get; } = new InlineStyle();

        /// <summary>Appends the child, taking it out of its previous parent first.</summary>
        public void Add(VisualElement child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));
            if (child == this)
                throw new ArgumentException("An element cannot be its own child.", nameof(child));
            child.parent?._children.Remove(child);
            child.parent = this;
            _children.Add(child);
        }

        public void AddToClassList(string className)
        {
            if (!string.IsNullOrEmpty(className) && !_classes.Contains(className))
                _classes.Add(className);
        }

        public bool ClassListContains(string cls) => _classes.Contains(cls);

        /// <summary>Makes this element the panel's focused element, if it is focusable and on a panel.</summary>
        public void Focus()
        {
            var controller = focusController;
            if (controller != null && focusable)
                controller.focusedElement = this;
        }

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback)
        {
            if (callback != null && !_callbacks.Contains(callback))
                _callbacks.Add(callback);
        }

        /// <summary>Sends the event to this element's callbacks, then bubbles it up to the parents'.</summary>
        internal void SendEvent<TEventType>(TEventType evt)
        {
            for (var element = this; element != null; element = element.parent)
            {
                foreach (var callback in element._callbacks.ToArray())
                {
                    if (callback is EventCallback<TEventType> typed)
                        typed(evt);
                }
            }
        }

        /// <summary>Attaches this element as the root of the panel, or detaches it with null.</summary>
        internal void SetRootPanel(IPanel rootPanel)
        {
            _ownPanel = rootPanel;
        }
    }

    /// <summary>The panel a tree is drawn on; here it only carries the focus.</summary>
    public interface IPanel
    {
        FocusController focusController { get; }
    }

    public class FocusController
    {
        internal FocusController()
        {
        }

        /// <summary>The element that has the focus on this panel, or null.</summary>
        public VisualElement focusedElement { get; internal set; }
    }

    internal sealed class Panel : IPanel
    {
        public FocusController focusController { get; } = new FocusController();
    }

    /// <summary>An element's inline style; only the width is kept.</summary>
    public interface IStyle
    {
        StyleLength width { get; set; }
    }

    internal sealed class InlineStyle : IStyle
    {
        public StyleLength width { get; set; }
    }

    public enum LengthUnit
    {
        Pixel,
        Percent
    }

    public struct Length
    {
        public Length(float value, LengthUnit unit = LengthUnit.Pixel)
        {
            this.value = value;
            this.unit = unit;
        }

        public float value { get; set; }

        public LengthUnit unit { get; set; }

        public static implicit operator Length(float value) => new Length(value);
    }

    /// <summary>A style length; a float converts to that many pixels.</summary>
    public struct StyleLength
    {
        public StyleLength(Length value)
        {
            this.value = value;
        }

        public Length value { get; set; }

        public static implicit operator StyleLength(float value) => new StyleLength(new Length(value));

        public static implicit operator StyleLength(Length value) => new StyleLength(value);
    }
}
