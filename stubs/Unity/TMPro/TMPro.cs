// Stand-in for TextMeshPro (TMPro): TMP_Text and TMP_InputField with the members the game uses.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, IPointerClickHandler, ITextReceiver
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private LineType m_LineType;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new();
        [SerializeField] private SubmitEvent m_OnEndEdit = new();
        [SerializeField] private SubmitEvent m_OnSubmit = new();

        public bool isFocused { get; private set; }
        bool ITextReceiver.Focused => isFocused;
        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public bool richText { get => m_RichText; set => m_RichText = value; }
        public TMP_Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public int caretPosition { get; set; }
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string value) => SetText(value, false);

        private void SetText(string value, bool notify)
        {
            value ??= "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (value == m_Text) return;
            m_Text = value;
            if (m_TextComponent != null) m_TextComponent.text = value;
            caretPosition = Math.Min(caretPosition, value.Length);
            if (notify) m_OnValueChanged.Invoke(value);
        }

        public void ActivateInputField()
        {
            // Focus and the caret move at once here, whereas TextMesh Pro's ActivateInputField
            // only flags the field and activates it on its next update.
            if (!IsActive() || !IsInteractable()) return;
            if (EventSystem.current && EventSystem.current.currentSelectedGameObject != gameObject) EventSystem.current.SetSelectedGameObject(gameObject);
            isFocused = true; caretPosition = m_Text.Length;
        }

        public void DeactivateInputField(bool clearSelection = false)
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
            // Each typed character is appended at the end and the caret then moved there, whatever
            // caretPosition was; TextMesh Pro inserts at the caret instead.
            if (!isFocused || !IsInteractable() || (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit)) return;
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

        /// <summary>A single-line field submits and ends the edit on Enter.</summary>
        void ITextReceiver.Enter()
        {
            if (!isFocused) return;
            if (m_LineType == LineType.MultiLineNewline) { ((ITextReceiver)this).Type('\n'); return; }
            m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
        }
    }
}
