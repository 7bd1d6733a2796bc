using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;

namespace Voice
{
    public enum RecognitionMode { Exact, Contains }

    /// <summary>
    /// Turns heard phrases into the keywords of the active scene's sheet tab.
    /// </summary>
    public class KeywordRecognizer : CustomSingleTon<KeywordRecognizer>
    {
        public UnityEvent<string> OnKeywordRecognized = new UnityEvent<string>();
        public UnityEvent OnRecognitionStarted = new UnityEvent();
        public UnityEvent OnRecognitionStopped = new UnityEvent();
        public UnityEvent<string> OnError = new UnityEvent<string>();

        [SerializeField] DataLoader.Language language = DataLoader.Language.Kr;
        [SerializeField] RecognitionMode mode = RecognitionMode.Exact;
        public KeywordResult lastResult;

        DictationRecognizer dictation;

        void Start()
        {
            dictation = new DictationRecognizer();
            dictation.DictationResult += OnDictationResult;
            dictation.DictationComplete += cause => OnRecognitionStopped.Invoke();
            dictation.DictationError += (error, hresult) => OnError.Invoke(error);
            dictation.Start();
            OnRecognitionStarted.Invoke();
        }

        void OnDictationResult(string text, ConfidenceLevel confidence)
        {
            string phrase = text.Trim();
            string sceneName = SceneManager.GetActiveScene().name;
            foreach (string keyword in CustomSingleTon<DataLoader>.Instance.GetKeywordsByScene(sceneName, language))
            {
                bool matched = mode == RecognitionMode.Exact
                    ? string.Equals(phrase, keyword, StringComparison.OrdinalIgnoreCase)
                    : phrase.Contains(keyword);
                if (!matched) continue;
                lastResult = new KeywordResult(keyword, mode);
                OnKeywordRecognized.Invoke(keyword);
                return;
            }
        }

        void OnDestroy()
        {
            dictation?.Dispose();
        }
    }
}
