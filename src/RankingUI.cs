/*
 * Shows the ranking from UserDataLoader in paired name and time text fields, and loads "MainScene"
 * when the recognizer reports "메인" or "Main". It redraws in Start and whenever UserDataLoader
 * raises updateRanking.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Voice;

public class RankingUI : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] TMP_Text[] nameText;
    [SerializeField] TMP_Text[] timeText;
    private void Awake()
    {
        // Subscribed in Awake and unsubscribed in OnDestroy.
        CustomSingleTon<UserDataLoader>.Instance.updateRanking += UpdateRanking;
    }

    private void OnDestroy()
    {
        CustomSingleTon<UserDataLoader>.Instance.updateRanking -= UpdateRanking;
    }

    private void OnEnable()
    {
        if (CustomSingleTon<KeywordRecognizer>.Instance == null)
        {
            return;
        }
        // Added on each enable and removed on each disable.
        CustomSingleTon<KeywordRecognizer>.Instance.OnKeywordRecognized.AddListener(OnKeywordRecognized);
    }

    private void OnDisable()
    {
        CustomSingleTon<KeywordRecognizer>.Instance.OnKeywordRecognized.RemoveListener(OnKeywordRecognized);
    }
    void Start()
    {
        UpdateRanking();
    }
    void OnKeywordRecognized(string keyword)
    {
        if (keyword == "메인" || keyword == "Main")
        {
            SceneManager.LoadScene("MainScene");
        }
    }
    public void UpdateRanking()
    {
        // Loops over ranks.Length, so nameText and timeText need at least that many entries.
        for (int i = 0; i < CustomSingleTon<UserDataLoader>.Instance.ranks.Length; i++)
        {
            var rank = CustomSingleTon<UserDataLoader>.Instance.ranks[i];
            nameText[i].text = rank.name;
            timeText[i].text = FormatTime(rank.score);
        }
    }


    /// <summary>
    /// For example, 125.7 seconds becomes 2 minutes and 5 seconds, shown as "02:05"; fractions are
    /// truncated.
    /// </summary>
    string FormatTime(float seconds)
    {
        int minutes = (int)(seconds / 60);
        int secs = (int)(seconds % 60);
        return string.Format("{0:00}:{1:00}", minutes, secs);
    }
}
