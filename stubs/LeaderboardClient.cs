using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class LeaderboardClient
{
    public void SaveScores(string leaderboard, Dictionary<string, string> scores, Action<byte[]> onSuccess, Action onFailure) => throw new NotImplementedException();
}
