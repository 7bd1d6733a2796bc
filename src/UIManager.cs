using TMPro;
using UnityEngine;

/// <summary>
/// Counts the survival time, speeds the game up at each interval, hides a heart per hit and opens
/// the ending panel with the ranking board and the name entry.
/// </summary>
public class UIManager : MonoBehaviour
{
    [SerializeField] TMP_Text timeText;
    [SerializeField] GameObject[] hearts;
    [SerializeField] GameObject endingPanel;
    [SerializeField] GameObject newRecordMark;
    [SerializeField] TMP_InputField nameInput;
    [SerializeField] float speedUpInterval = 20f;

    float time;
    int speedUps;
    int lostHearts;

    void Update()
    {
        if (GameManager.Instance.GetGameOver()) return;
        // Scaled time, so the count stops when GameOver sets timeScale to 0.
        time += Time.deltaTime;
        timeText.text = time.ToString("0.0");
        if (time >= (speedUps + 1) * speedUpInterval)
        {
            speedUps++;
            GameManager.Instance.SpeedUp();
        }
    }

    public float GetTime()
    {
        return time;
    }

    public void UpdateHealthUI()
    {
        if (lostHearts < hearts.Length) hearts[lostHearts++].SetActive(false);
    }

    public void OpenEndingPanel(bool isNewRecord)
    {
        endingPanel.SetActive(true);
        newRecordMark.SetActive(isNewRecord);
    }

    // 종료 패널의 저장 버튼
    public void SaveRecord()
    {
        DataLoader dataLoader = CustomSingleTon<DataLoader>.Instance;
        if (!dataLoader.HasRecord) return;
        CustomSingleTon<UserDataLoader>.Instance.AddRank(nameInput.text, dataLoader.CurrentRecord);
        dataLoader.ClearRecord();
    }
}
