// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements): TextField, ChangeEvent and RegisterValueChangedCallback.
namespace UnityEngine.UIElements
{
    public interface INotifyValueChanged<T>
    {
        T value { get; set; }

        void SetValueWithoutNotify(T newValue);
    }

    /// <summary>Sent when a field's value changes, with the value before and after.</summary>
    public class ChangeEvent<T>
    {
        public ChangeEvent(T previousValue, T newValue)
        {
            this.previousValue = previousValue;
            this.newValue = newValue;
        }

        public T previousValue { get; }

        public T newValue { get; }

        /// <summary>The element whose value changed.</summary>
        public VisualElement target { get; internal set; }
    }

    /// <summary>
    /// A single-line text field. Setting value to something different sends a ChangeEvent to the
    /// field and its parents; SetValueWithoutNotify changes it silently.
    /// </summary>
    public class TextField : VisualElement, INotifyValueChanged<string>
    {
        private string _value = string.Empty;

        public TextField()
        {
            focusable = true;
        }

        public string value
        {
            get => _value;
            set
            {
                if (_value == value)
                    return;
                var previous = _value;
                _value = value;
                SendEvent(new ChangeEvent<string>(previous, value) { target = this });
            }
        }

        public void SetValueWithoutNotify(string newValue)
        {
            _value = newValue;
        }
    }

    public static class INotifyValueChangedExtensions
    {
        /// <summary>Registers the callback for the control's ChangeEvent; false if the control is not an element.</summary>
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control,
            EventCallback<ChangeEvent<T>> callback)
        {
            if (control is not VisualElement element)
                return false;
            element.RegisterCallback(callback);
            return true;
        }
    }
}
