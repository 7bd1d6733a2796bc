/*
 * Hooks four logging handlers onto the shared KeywordRecognizer's events when the object starts,
 * sending errors through Debug.LogError and the rest through Debug.Log. KeywordResult is a
 * serializable record of a keyword, its mode and when it was created.
 */
using UnityEngine;

namespace Voice
{
    public class KeywordActor : MonoBehaviour
    {
        /// <summary>
        /// Start runs once before this object's first Update, so recognizer events raised earlier
        /// are not logged here.
        /// </summary>
        private void Start()
        {
            // KeywordRecognizer의 이벤트를 구독
            CustomSingleTon<KeywordRecognizer>.Instance.OnKeywordRecognized.AddListener(OnKeywordRecognized);
            CustomSingleTon<KeywordRecognizer>.Instance.OnRecognitionStarted.AddListener(OnStarted);
            CustomSingleTon<KeywordRecognizer>.Instance.OnRecognitionStopped.AddListener(OnStopped);
            CustomSingleTon<KeywordRecognizer>.Instance.OnError.AddListener(OnError);
        }

        private void OnKeywordRecognized(string keyword)
        {
            Debug.Log($"[Example] 키워드 인식됨: {keyword}");
        }

        private void OnStarted()
        {
            Debug.Log("[Example] 음성 인식 시작");
        }

        private void OnStopped()
        {
            Debug.Log("[Example] 음성 인식 종료");
        }

        private void OnError(string error)
        {
            Debug.LogError($"[Example] 오류: {error}");
        }
    }
    [System.Serializable]
    public class KeywordResult
    {
        public string keyword;
        public RecognitionMode mode;
        public float time;

        public KeywordResult(string keyword, RecognitionMode mode)
        {
            this.keyword = keyword;
            this.mode = mode;
            // Time.time is seconds since the game began; a result made at 12.5 s stores 12.5.
            this.time = Time.time;
        }
    }
}
