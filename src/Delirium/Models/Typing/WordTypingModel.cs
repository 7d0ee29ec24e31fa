/*
 * Runs a fixed list of six timed words in order. Tick counts down the current word's own limit and
 * fails the word at zero, and TrySubmit accepts an exact match. Either outcome moves on to the
 * next word, until the list runs out and the finish events fire.
 */
using System;
using System.Collections.Generic;

namespace Delirium.Models.Typing
{
    public class TypingWord
    {
        public string Text;
        public float TimeLimit;
    }
    
    public enum TypingSubmitResult
    {
        Ignored,
        Accepted,
        Completed
    }

    public class WordTypingModel
    {
        private readonly List<TypingWord> _words = new();

        public IReadOnlyList<TypingWord> Words => _words;
        
        public int CurrentIndex { get; private set; }
        /// <summary>
        /// Null once every word has been used.
        /// </summary>
        public TypingWord CurrentWord => CurrentIndex < _words.Count ? _words[CurrentIndex] : null;
        
        public bool IsFinished { get; private set; }
        public float CurrentTimeLeft { get; private set; }

        public event Action OnWordStarted;
        public event Action<TypingWord> OnWordCompleted;
        public event Action<TypingWord> OnWordFailed;
        public event Action OnAllWordsDone;
        public event Action OnFinished;

        public WordTypingModel()
        {
            _words.Add(new TypingWord { Text = "ссора", TimeLimit = 4f });
            _words.Add(new TypingWord { Text = "мука",  TimeLimit = 3f });
            _words.Add(new TypingWord { Text = "кровь", TimeLimit = 3f });
            _words.Add(new TypingWord { Text = "пот",   TimeLimit = 2f });
            _words.Add(new TypingWord { Text = "страх", TimeLimit = 2f });
            _words.Add(new TypingWord { Text = "тошнота", TimeLimit = 5f });
        }

        /// <summary>
        /// Start must come first: before it CurrentTimeLeft is 0, so the first Tick would fail word
        /// 0 at once.
        /// </summary>
        public void Start()
        {
            CurrentIndex = 0;
            IsFinished = false;
            BeginCurrentWord();
        }

        private void BeginCurrentWord()
        {
            // Past the last word both finish events fire, OnAllWordsDone first, and later Tick and
            // TrySubmit calls are ignored.
            if (CurrentWord == null)
            {
                IsFinished = true;
                OnAllWordsDone?.Invoke();
                OnFinished?.Invoke();
                return;
            }

            CurrentTimeLeft = CurrentWord.TimeLimit;
            OnWordStarted?.Invoke();
        }

        public void Tick(float deltaTime)
        {
            if (IsFinished) return;

            // Leftover time is not carried over: 0.5 s left and a step of 0.8 fail the word, and
            // the next one starts with its full limit.
            CurrentTimeLeft -= deltaTime;
            if (CurrentTimeLeft <= 0f)
            {
                CurrentTimeLeft = 0f;
                OnWordFailed?.Invoke(CurrentWord);
                NextWord();
            }
        }

        public TypingSubmitResult TrySubmit(string input)
        {
            if (IsFinished || CurrentWord == null || string.IsNullOrWhiteSpace(input))
                return TypingSubmitResult.Ignored;

            var word = CurrentWord;
            // Trimmed input must match exactly, case included; a mismatch changes nothing.
            if (!string.Equals(input.Trim(), word.Text, StringComparison.Ordinal))
                return TypingSubmitResult.Ignored;

            OnWordCompleted?.Invoke(word);
            NextWord();
            // Completed only when the accepted word was the last one.
            return IsFinished ? TypingSubmitResult.Completed : TypingSubmitResult.Accepted;
        }

        private void NextWord()
        {
            CurrentIndex++;
            BeginCurrentWord();
        }
    }
}
