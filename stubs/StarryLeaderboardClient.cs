using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class StarryLeaderboardClient
{
    public void SubmitScore(int puzzleId, int cycles, int size, int activity) => throw new NotImplementedException();
}
