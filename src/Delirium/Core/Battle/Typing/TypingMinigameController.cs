using System.Globalization;
using Delirium.Models.Typing;

namespace Delirium.Core.Battle.Typing
{
    /// <summary>
    /// Runs a WordTypingModel on a TypingView. Every change of the input is submitted, and the
    /// labels follow the current word and its time left. Initialize must run first.
    /// </summary>
    public class TypingMinigameController
    {
        private TypingView _typingView;
        private WordTypingModel _model;

        public void Initialize(TypingView typingView)
        {
            _typingView = typingView;
            _model = new WordTypingModel();
            _model.OnWordStarted += ShowCurrentWord;
            _model.OnWordCompleted += OnWordCompleted;
            _model.OnFinished += ShowCurrentWord;
        }

        /// <summary>
        /// Restarts the model from the first word on every call.
        /// </summary>
        public void Enable()
        {
            _typingView.ConfigureInput();
            _typingView.AddValueChangedListener(OnInputChanged);
            _model.Start();
            _typingView.ActivateInput();
        }

        public void Disable()
        {
            _typingView.RemoveValueChangedListener(OnInputChanged);
            _typingView.SetInputInteractable(false);
        }

        public void Tick(float deltaTime)
        {
            _model.Tick(deltaTime);
            _typingView.SetTimerLabel(_model.CurrentTimeLeft.ToString("0.0", CultureInfo.InvariantCulture));
        }

        private void OnInputChanged(string text)
        {
            _model.TrySubmit(text);
        }

        private void OnWordCompleted(TypingWord word)
        {
            _typingView.SetInputText(string.Empty);
        }

        private void ShowCurrentWord()
        {
            _typingView.SetWordLabel(_model.CurrentWord?.Text ?? string.Empty);
        }
    }
}
