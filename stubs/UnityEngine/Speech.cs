// Stand-in for Unity's speech input (UnityEngine.Windows.Speech), not Unity's code: there is no
// microphone or speech engine here, so each line typed on standard input is one heard phrase, the
// end of input completes the dictation and a failure to read is its error.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine.Windows.Speech
{
    public enum ConfidenceLevel { High, Medium, Low, Rejected }
    public enum DictationCompletionCause { Complete, UnknownError }
    public delegate void DictationResultDelegate(string text, ConfidenceLevel confidence);
    public delegate void DictationCompletedDelegate(DictationCompletionCause cause);
    public delegate void DictationErrorHandler(string error, int hresult);

    public sealed class DictationRecognizer : IDisposable
    {
        /// <summary>The host's part: where phrases are read from; null reads none.</summary>
        public static TextReader Input = Console.In;
        static readonly List<DictationRecognizer> running = new List<DictationRecognizer>();
        static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();

        public event DictationResultDelegate DictationResult;
        public event DictationCompletedDelegate DictationComplete;
        public event DictationErrorHandler DictationError;

        public void Start()
        {
            if (running.Contains(this)) return;
            running.Add(this);
            TextReader input = Input;
            if (input == null) return;
            new Thread(() =>
            {
                try
                {
                    for (string line; (line = input.ReadLine()) != null;) Say(line);
                    events.Enqueue(() => DictationComplete?.Invoke(DictationCompletionCause.Complete));
                }
                catch (Exception e) { events.Enqueue(() => DictationError?.Invoke(e.Message, e.HResult)); }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => running.Remove(this);

        void Hear(string phrase)
        {
            if (running.Contains(this)) DictationResult?.Invoke(phrase, ConfidenceLevel.High);
        }

        /// <summary>The host's part: a phrase heard by every running recognizer in the next frame.</summary>
        public static void Say(string phrase)
        {
            foreach (var recognizer in running.ToArray()) events.Enqueue(() => recognizer.Hear(phrase));
        }

        /// <summary>Hands the heard events to the main thread, during a frame, as Unity does.</summary>
        internal static void Dispatch()
        {
            while (events.TryDequeue(out var raise))
            {
                try { raise(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Reset()
        {
            running.Clear();
            events.Clear();
        }
    }
}
