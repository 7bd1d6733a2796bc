/*
 * Loads one spreadsheet tab per configured scene through ConvertJson and keeps the text in memory,
 * along with the last run's time record. Awake maps scene names to tab gids, and Start calls
 * LoadAllData. Its fetches finish asynchronously, and each success adds one to loadedCount.
 * Results are stored per gid and also merged into one table keyed by row id, so a tab that arrives
 * later overwrites an id it shares with an earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataLoader : CustomSingleTon<DataLoader>
{
    [System.Serializable]
    public class SheetInfo
    {
        public string sceneName;
        public string gid;
    }

    [SerializeField]
    string path;
    [SerializeField]
    SheetInfo[] sheets; // 에디터에서 씬 1개당 1줄
    [SerializeField]
    string range;

    /// <summary>
    /// Maps gid to (row id to (column to value)).
    /// </summary>
    Dictionary<string, Dictionary<string, Dictionary<string, string>>> dataByGid = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
    /// <summary>
    /// Merged rows from all tabs. The merge order follows response arrival, not the order of the
    /// sheets array.
    /// </summary>
    Dictionary<string, Dictionary<string, string>> allData = new Dictionary<string, Dictionary<string, string>>();
    Dictionary<string, string> sceneToGid = new Dictionary<string, string>();
    int loadedCount;

    // 이전 씬 기록
    public float CurrentRecord { get; private set; }
    public bool HasRecord { get; private set; }

    /// <summary>
    /// A failed fetch never increments loadedCount, so this stays false after any tab fails; with
    /// an empty sheets array it is true at once.
    /// </summary>
    public bool IsLoaded => loadedCount >= sheets.Length;

    void Awake()
    {
        base.Awake();
        foreach (var sheet in sheets)
        {
            // If two entries share a scene name, the last one wins.
            sceneToGid[sheet.sceneName] = sheet.gid;
        }
    }

    void Start()
    {
        LoadAllData();
    }

    public void LoadAllData()
    {
        dataByGid.Clear();
        allData.Clear();
        loadedCount = 0;

        foreach (var sheet in sheets)
        {
            // Held in a local so each tab's callbacks, which run after the loop has ended, still
            // see that tab's gid.
            string gid = sheet.gid;
            ConvertJson.FetchData(path, gid, range, (result) =>
            {
                dataByGid[gid] = result;
                foreach (var kv in result)
                {
                    allData[kv.Key] = kv.Value;
                }
                loadedCount++;
                Debug.Log($"DataLoader: {sheet.sceneName}(gid={gid}) 로드 완료 ({loadedCount}/{sheets.Length})");
            }, (error) =>
            {
                Debug.LogError($"DataLoader: gid={gid} 로드 실패 - {error}");
            });
        }
    }

    public enum Language { Kr, En }

    public string GetText(int id, Language lang)
    {
        // The column name comes from the enum name, so GetText(12, Language.En) reads column "En"
        // of row "12" in the merged table.
        return ConvertJson.GetField(allData, id.ToString(), lang.ToString());
    }

    public string GetAnswer(int id, Language lang)
    {
        // Reads the answer column, which is the language name plus "_an", e.g. "Kr_an".
        return ConvertJson.GetField(allData, id.ToString(), lang.ToString() + "_an");
    }

    /// <summary>
    /// 씬 이름으로 gid 조회
    /// </summary>
    public string GetGidByScene(string sceneName)
    {
        return sceneToGid.TryGetValue(sceneName, out var gid) ? gid : null;
    }

    /// <summary>
    /// 특정 gid의 Kr/En 답변 리스트 조회
    /// </summary>
    public List<string> GetKeywordsByGid(string gid, Language lang)
    {
        var keywords = new List<string>();
        if (!dataByGid.TryGetValue(gid, out var table)) return keywords;

        string answerColumn = lang.ToString() + "_an";
        foreach (var row in table.Values)
        {
            // Rows with an empty or missing answer are skipped; the list order follows the table's
            // enumeration.
            if (row.TryGetValue(answerColumn, out var val) && !string.IsNullOrEmpty(val))
                keywords.Add(val);
        }

        return keywords;
    }

    /// <summary>
    /// 씬 이름으로 키워드 리스트 조회 (sceneToGid 경유)
    /// </summary>
    public List<string> GetKeywordsByScene(string sceneName, Language lang)
    {
        string gid = GetGidByScene(sceneName);
        if (gid == null) return new List<string>();
        return GetKeywordsByGid(gid, lang);
    }

    public void SetRecord(float time)
    {
        CurrentRecord = time;
        HasRecord = true;
        Debug.Log($"[DataLoader] 기록 저장: {time}초");
    }

    public void ClearRecord()
    {
        CurrentRecord = 0f;
        HasRecord = false;
    }
}
