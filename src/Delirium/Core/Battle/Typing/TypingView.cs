/*
 * Wraps a word label, a TextMeshPro input field and a timer label behind null-tolerant methods. A
 * caller can set texts, enable and focus the input, and attach submit or value-changed handlers
 * without touching TMP directly. Each method checks its field for null and does nothing when it is
 * unassigned, and InputText then reads as empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Delirium.Core.Battle.Typing
{
    public class TypingView : MonoBehaviour
    {
        [SerializeField] private TMP_Text _wordLabel;
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private TMP_Text _timerLabel;
        
        public TMP_InputField InputField => _inputField;

        public string InputText => _inputField != null ? _inputField.text : string.Empty;

        public bool IsInputInteractable => _inputField != null && _inputField.interactable;
        
        /// <summary>
        /// SetTextWithoutNotify keeps onValueChanged from firing, so value-changed handlers do not
        /// run. A null value becomes an empty string.
        /// </summary>
        public void SetInputText(string value)
        {
            if (_inputField != null)
                _inputField.SetTextWithoutNotify(value ?? string.Empty);
        }
        
        public void SetInputInteractable(bool value)
        {
            if (_inputField != null)
                _inputField.interactable = value;
        }
        
        public void SetWordLabel(string text)
        {
            if (_wordLabel != null)
                _wordLabel.text = text;
        }
        
        public void SetTimerLabel(string text)
        {
            if (_timerLabel != null)
                _timerLabel.text = text;
        }
        
        public void ConfigureInput()
        {
            if (_inputField == null) return;

            // Single-line mode makes Enter submit, which raises onSubmit for handlers added
            // through AddSubmitListener.
            _inputField.lineType = TMP_InputField.LineType.SingleLine;
            // With rich text off, any tags the player types stay as literal text.
            _inputField.richText = false;
            // A limit of 0 means there is no length limit.
            _inputField.characterLimit = 0;
            _inputField.interactable = true;
            _inputField.SetTextWithoutNotify(string.Empty);
            _inputField.gameObject.SetActive(true);
        }
        
        public void AddSubmitListener(UnityAction<string> handler)
        {
            if (_inputField != null) _inputField.onSubmit.AddListener(handler);
        }

        public void RemoveSubmitListener(UnityAction<string> handler)
        {
            if (_inputField != null) _inputField.onSubmit.RemoveListener(handler);
        }

        public void AddValueChangedListener(UnityAction<string> handler)
        {
            if (_inputField != null) _inputField.onValueChanged.AddListener(handler);
        }

        public void RemoveValueChangedListener(UnityAction<string> handler)
        {
            if (_inputField != null) _inputField.onValueChanged.RemoveListener(handler);
        }
        
        public void ActivateInput()
        {
            // Focusing is skipped for a field that is not interactable, or not active and enabled,
            // because it could not accept input.
            if (_inputField == null || !_inputField.interactable || !_inputField.isActiveAndEnabled) return;

            _inputField.ActivateInputField();

            // Also makes the field the EventSystem's selected object when it is not already
            // selected.
            EventSystem es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != _inputField.gameObject)
                es.SetSelectedGameObject(_inputField.gameObject);

            // Places the caret after any existing text, so typing appends.
            _inputField.caretPosition = _inputField.text.Length;
        }
        
    }
}
