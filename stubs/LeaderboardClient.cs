using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;

/// <summary>
/// Stand-in for the leaderboard server, in memory. A key sent with a value records that score; a key
/// sent with an empty value is answered, when it has records, with a line "key:best,count,..." where
/// best is the lowest recorded score and each count is how many records equal best, best + 1, and so
/// on up to the highest. The answer goes, zlib-compressed, to onSuccess.
/// </summary>
public class LeaderboardClient
{
    private readonly Dictionary<string, List<int>> records = new Dictionary<string, List<int>>();

    public void SaveScores(string leaderboard, Dictionary<string, string> scores, Action<byte[]> onSuccess, Action onFailure)
    {
        var answer = new List<string>();
        foreach (var pair in scores)
        {
            List<int> list;
            if (pair.Value.Length > 0)
            {
                if (!this.records.TryGetValue(pair.Key, out list))
                {
                    list = new List<int>();
                    this.records[pair.Key] = list;
                }
                list.Add(int.Parse(pair.Value));
            }
            else if (this.records.TryGetValue(pair.Key, out list))
            {
                int best = list.Min();
                var counts = new int[list.Max() - best + 1];
                foreach (int score in list)
                {
                    counts[score - best]++;
                }
                answer.Add($"{pair.Key}:{best},{string.Join(",", counts)}");
            }
        }
        onSuccess(ZlibStream.CompressString(string.Join("\n", answer)));
    }
}
