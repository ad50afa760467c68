using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class GameLogic
{
    public static GameLogic Current;

    public MusicPlayer Music;

    public SaveData SaveFile;

    public SavingSystem savingSystem;

    public GuidanceSystem guidanceSystem;

    public GameStats Stats;

    public GameSettings Settings;

    public LeaderboardClient PastLeaderboardClient;

    public StarryLeaderboardClient StarryPastLeaderboardClient;

    public void EnqueueScreen(IScreen screen) => throw new NotImplementedException();

    public void GoToMainMenu() => throw new NotImplementedException();

    public void ReturnToEditor() => throw new NotImplementedException();

    public void DisplayPauseMenu() => throw new NotImplementedException();

    public GameState GetState() => throw new NotImplementedException();

    public void ChangeScreen(Transition exit, Transition enter) => throw new NotImplementedException();

    public void OpenWindow<TScreen>(object window) => throw new NotImplementedException();
}
