/*
 * Downloads one range of a spreadsheet tab as tab-separated text and turns it into a table keyed
 * by each row's first column. The static FetchData and FetchRawData methods run a coroutine on the
 * singleton instance, so results arrive later through callbacks rather than as return values.
 * FetchData passes the response body through ParseTsvToTable, and GetField and GetRow read values
 * from the resulting table. A failed request goes to the optional error callback, and the success
 * callback is then not called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System;

public class ConvertJson : CustomSingleTon<ConvertJson>
{
    /// <summary>
    /// Inputs for the editor context-menu test below; the export URL is formed by appending
    /// "/export?..." to this address.
    /// </summary>
    public string testAddress = "https://docs.google.com/spreadsheets/d/YOUR_SPREADSHEET_ID";
    [Tooltip("시트 하단 탭의 gid 값 (0 = 첫 번째 시트)")]
    public string testSheetId = "0";
    public string testRange = "A1:L10";

    /// <summary>
    /// Runs a fetch with the test fields and logs every record and its column/value pairs, or logs
    /// the error.
    /// </summary>
    [ContextMenu("Test Fetch Data")]
    void TestFetchData()
    {
        FetchData(testAddress, testSheetId, testRange, (data) =>
        {
            Debug.Log($"=== Fetch 성공! 총 {data.Count}개 레코드 ===");
            foreach (var row in data)
            {
                Debug.Log($"[{row.Key}]");
                foreach (var kv in row.Value)
                    Debug.Log($"  {kv.Key}: {kv.Value}");
            }
        }, (error) =>
        {
            Debug.LogError($"Fetch 실패: {error}");
        });
    }
    /// <summary>
    /// 구글 시트에서 데이터를 Fetch해서 Dictionary로 변환하는 코루틴 호출
    /// </summary>
    public static void FetchData(string sheetAddress, string sheetId, string sheetRange, Action<Dictionary<string, Dictionary<string, string>>> onComplete, Action<string> onError = null)
    {
        // The coroutine needs a live MonoBehaviour to run on, so without an instance the request
        // is never sent.
        if (Instance == null)
        {
            onError?.Invoke("ConvertJson instance not found. Make sure it exists in the scene.");
            return;
        }

        Instance.StartCoroutine(Instance.FetchDataCoroutine(sheetAddress, sheetId, sheetRange, onComplete, onError));
    }

    /// <summary>
    /// 구글 시트에서 Raw TSV 데이터를 Fetch해서 문자열로 반환하는 코루틴 호출
    /// </summary>
    public static void FetchRawData(string sheetAddress, string sheetId, string sheetRange, Action<string> onComplete, Action<string> onError = null)
    {
        if (Instance == null)
        {
            onError?.Invoke("ConvertJson instance not found. Make sure it exists in the scene.");
            return;
        }

        Instance.StartCoroutine(Instance.FetchRawDataCoroutine(sheetAddress, sheetId, sheetRange, onComplete, onError));
    }

    /// <summary>
    /// TSV 문자열을 Dictionary 테이블로 파싱 (외부에서 유틸리티로 사용)
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> ParseTsvToTable(string tsvData)
    {
        var result = new Dictionary<string, Dictionary<string, string>>();
        // Trim removes a trailing newline so it doesn't produce an empty last line; with CRLF
        // text, each line keeps a '\r' that the later per-value Trim strips.
        string[] lines = tsvData.Trim().Split('\n');
        // Empty input, or a header with no data rows, gives an empty table.
        if (lines.Length < 2) return result;

        // 헤더 파싱 (탭 구분)
        string[] headers = lines[0].Split('\t');
        for (int i = 0; i < headers.Length; i++)
            headers[i] = headers[i].Trim();

        // 데이터 행 파싱 (첫 번째 컬럼 = ID로 인덱싱)
        for (int lineIndex = 1; lineIndex < lines.Length; lineIndex++)
        {
            string line = lines[lineIndex].Trim();
            if (string.IsNullOrEmpty(line)) continue;

            string[] values = line.Split('\t');
            if (values.Length == 0) continue;

            string id = values[0].Trim();
            // Rows with a blank first cell are skipped because that cell is the lookup key.
            if (string.IsNullOrEmpty(id)) continue;

            var row = new Dictionary<string, string>();
            // Values past the last header are dropped, and missing trailing values leave the key
            // absent. For example, headers "ID\tKr\tEn" and line "7\thi" give row "7" = {ID:7,
            // Kr:hi} with no En key. The ID column is also stored in the row under its own header.
            for (int i = 0; i < headers.Length && i < values.Length; i++)
            {
                string header = headers[i];
                string value = values[i].Trim();
                // Columns with an empty header are not stored.
                if (!string.IsNullOrEmpty(header))
                    row[header] = value;
            }

            // 같은 ID가 있으면 덮어쓰지 않고 유지 (첫 번째 값 우선)
            if (!result.ContainsKey(id))
                result[id] = row;

        }

        return result;
    }

    /// <summary>
    /// 테이블에서 특정 ID의 특정 필드값을 가져오는 유틸리티
    /// </summary>
    public static string GetField(Dictionary<string, Dictionary<string, string>> table, string id, string fieldName)
    {
        // Returns null when either the id or the column is missing, so callers can't tell the two
        // cases apart.
        if (table.TryGetValue(id, out var row) && row.TryGetValue(fieldName, out var value))
            return value;
        return null;
    }

    /// <summary>
    /// 테이블에서 특정 ID의 전체 행 데이터를 가져오는 유틸리티
    /// </summary>
    public static Dictionary<string, string> GetRow(Dictionary<string, Dictionary<string, string>> table, string id)
    {
        if (table.TryGetValue(id, out var row))
            return new Dictionary<string, string>(row);
        return null;
    }

    // ========== Private Coroutines ==========
    private IEnumerator FetchDataCoroutine(string sheetAddress, string sheetId, string sheetRange, Action<Dictionary<string, Dictionary<string, string>>> onComplete, Action<string> onError)
    {
        // The parts are inserted as given, with no URL escaping, so the range and gid must already
        // be valid in a query string.
        string fetchUrl = $"{sheetAddress}/export?format=tsv&gid={sheetId}&range={sheetRange}";

        using UnityWebRequest www = UnityWebRequest.Get(fetchUrl);
        // Suspends until the download finishes; the lines after it run on a later frame.
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            onError?.Invoke($"Failed to fetch data: {www.error}");
            yield break;
        }

        string tsvData = www.downloadHandler.text;
        var table = ParseTsvToTable(tsvData);
        // The result is parsed on the main thread after the download and then passed to the
        // callback.
        onComplete?.Invoke(table);
    }

    private IEnumerator FetchRawDataCoroutine(string sheetAddress, string sheetId, string sheetRange, Action<string> onComplete, Action<string> onError)
    {
        // Builds the same export URL as FetchDataCoroutine.
        string fetchUrl = $"{sheetAddress}/export?format=tsv&gid={sheetId}&range={sheetRange}";

        using UnityWebRequest www = UnityWebRequest.Get(fetchUrl);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            onError?.Invoke($"Failed to fetch data: {www.error}");
            yield break;
        }

        string tsvData = www.downloadHandler.text;
        // Hands back the body unparsed, for callers that do their own parsing.
        onComplete?.Invoke(tsvData);
    }
}
