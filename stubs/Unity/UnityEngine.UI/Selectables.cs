// Stand-in for Unity UI (uGUI) controls: Selectable, Button, InputField and Slider, with the input they take.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
        public static Navigation defaultNavigation => new() { mode = Mode.Automatic };
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new()
        {
            normalColor = Color.white, highlightedColor = new Color(.96f, .96f, .96f), pressedColor = new Color(.78f, .78f, .78f),
            selectedColor = new Color(.96f, .96f, .96f), disabledColor = new Color(.78f, .78f, .78f, .5f), colorMultiplier = 1, fadeDuration = .1f
        };
    }

    /// <summary>Typed characters and Enter reach the focused field through this.</summary>
    internal interface ITextReceiver
    {
        bool Focused { get; }
        void Type(char c);
        void Backspace();
        void Enter();
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private Graphic m_TargetGraphic;

        /// <summary>
        /// Unlike Unity, turning interactable off here does not clear the EventSystem selection
        /// when this object is the selected one; only OnInteractableChanged runs.
        /// </summary>
        public bool interactable { get => m_Interactable; set { if (m_Interactable == value) return; m_Interactable = value; OnInteractableChanged(); } }
        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
        /// <summary>
        /// The colors are stored only: no selection state tints targetGraphic here, unlike Unity's
        /// colour transition.
        /// </summary>
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }

        protected virtual void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        /// <summary>
        /// This reads only the control's own flag. Unity also checks the CanvasGroups above the
        /// control, so here a CanvasGroup with interactable off blocks nothing.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
        protected virtual void OnInteractableChanged() { }

        /// <summary>A press selects the control when it can be navigated to, as Unity's Selectable does.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    /// <summary>
    /// Unlike Unity's Button, this takes no submit events, so a left pointer click is the only
    /// input that fires onClick.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ITextReceiver
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new();
        [SerializeField] private EndEditEvent m_OnEndEdit = new();
        [SerializeField] private SubmitEvent m_OnSubmit = new();

        public bool isFocused { get; private set; }
        bool ITextReceiver.Focused => isFocused;
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public EndEditEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public string text { get => m_Text; set => SetText(value, true); }
        public int caretPosition { get; set; }

        public void SetTextWithoutNotify(string value) => SetText(value, false);

        private void SetText(string value, bool notify)
        {
            value ??= "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (value == m_Text) return;
            m_Text = value;
            caretPosition = Math.Min(caretPosition, value.Length);
            UpdateLabel();
            if (notify) m_OnValueChanged.Invoke(value);
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        /// <summary>Focuses the field and makes it the selected object, so typed characters reach it.</summary>
        public void ActivateInputField()
        {
            // This focuses at once and needs no text component or font. Unity's InputField
            // requires both and only activates on its next update.
            if (!IsActive() || !IsInteractable()) return;
            if (EventSystem.current && EventSystem.current.currentSelectedGameObject != gameObject) EventSystem.current.SetSelectedGameObject(gameObject);
            isFocused = true; caretPosition = m_Text.Length;
        }

        /// <summary>Ends the edit: onEndEdit fires with the text, on Enter and on focus loss alike.</summary>
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) return;
            EventSystem.current?.SetSelectedGameObject(gameObject, eventData);
            ActivateInputField();
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public override void OnSelect(BaseEventData eventData) => ActivateInputField();
        public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();
        protected virtual void OnDisable() => DeactivateInputField();
        protected override void OnInteractableChanged() { if (!interactable) DeactivateInputField(); }

        void ITextReceiver.Type(char c)
        {
            if (!isFocused || !IsInteractable()) return;
            if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) return;
            // The character is appended at the end wherever the caret is, whereas Unity inserts at
            // the caret. No content type, validation or multi-line handling applies here.
            SetText(m_Text + c, true);
            caretPosition = m_Text.Length;
        }

        /// <summary>Deletes the character before the caret.</summary>
        void ITextReceiver.Backspace()
        {
            if (!isFocused || !IsInteractable() || caretPosition == 0) return;
            var at = caretPosition - 1;
            SetText(m_Text.Remove(at, 1), true);
            caretPosition = at;
        }

        void ITextReceiver.Enter()
        {
            if (!isFocused) return;
            DeactivateInputField();
            m_OnSubmit.Invoke(m_Text);
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;
        [SerializeField] private Direction m_Direction;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private SliderEvent m_OnValueChanged = new();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public Direction direction { get => m_Direction; set { m_Direction = value; UpdateVisuals(); } }
        public RectTransform handleRect { get => m_HandleRect; set { m_HandleRect = value; UpdateVisuals(); } }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float value { get => m_Value; set => Set(value, true); }
        public float normalizedValue => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue);
        public void SetValueWithoutNotify(float input) => Set(input, false);

        /// <summary>Clamped to min..max; listeners hear only a real change.</summary>
        private void Set(float input, bool notify)
        {
            var clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (clamped == m_Value) return;
            m_Value = clamped;
            UpdateVisuals();
            if (notify) m_OnValueChanged.Invoke(clamped);
        }

        /// <summary>Moves the handle's anchors along the track, as Unity's slider does.</summary>
        private void UpdateVisuals()
        {
            if (m_HandleRect == null) return;
            var t = m_Direction is Direction.RightToLeft or Direction.TopToBottom ? 1 - normalizedValue : normalizedValue;
            var axis = m_Direction is Direction.LeftToRight or Direction.RightToLeft ? 0 : 1;
            Vector2 min = m_HandleRect.anchorMin, max = m_HandleRect.anchorMax;
            if (axis == 0) { min.x = max.x = t; } else { min.y = max.y = t; }
            m_HandleRect.anchorMin = min; m_HandleRect.anchorMax = max;
        }

        /// <summary>A press sets the value from where the pointer is along the slider.</summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            // There is no dragging or arrow-key stepping here. A press on the handle still jumps
            // the value to the press point, whereas Unity keeps the handle's offset and follows
            // the drag.
            base.OnPointerDown(eventData);
            if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) return;
            var r = ((RectTransform)transform).WorldRect();
            var t = m_Direction is Direction.LeftToRight or Direction.RightToLeft ? (eventData.position.x - r.x) / r.width : (eventData.position.y - r.y) / r.height;
            if (m_Direction is Direction.RightToLeft or Direction.TopToBottom) t = 1 - t;
            value = Mathf.Lerp(m_MinValue, m_MaxValue, Mathf.Clamp01(t));
        }
    }
}
