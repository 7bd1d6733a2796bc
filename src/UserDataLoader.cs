using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the ranking board, best first, and saves it under the persistent data path.
/// </summary>
public class UserDataLoader : CustomSingleTon<UserDataLoader>
{
    [System.Serializable]
    public class Rank
    {
        public string name;
        public float score;
    }

    [SerializeField] int maxRanks = 5;
    public Rank[] ranks = new Rank[0];
    public event System.Action updateRanking;

    string SavePath => Path.Combine(Application.persistentDataPath, "ranking.json");

    public void LoadData()
    {
        if (File.Exists(SavePath)) ranks = JsonHelper.FromJson<Rank>(File.ReadAllText(SavePath));
        updateRanking?.Invoke();
    }

    /// <summary>
    /// The score a run must beat to enter the board: 0 while the board has room.
    /// </summary>
    public float lastScore()
    {
        return ranks.Length < maxRanks ? 0f : ranks[ranks.Length - 1].score;
    }

    public void AddRank(string name, float score)
    {
        var list = new List<Rank>(ranks);
        int index = list.FindIndex(rank => rank.score < score);
        list.Insert(index < 0 ? list.Count : index, new Rank { name = name, score = score });
        if (list.Count > maxRanks) list.RemoveRange(maxRanks, list.Count - maxRanks);
        ranks = list.ToArray();
        File.WriteAllText(SavePath, JsonHelper.ToJson(ranks));
        updateRanking?.Invoke();
    }
}
