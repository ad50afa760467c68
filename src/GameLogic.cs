using System;
using System.Collections.Generic;

/// <summary>
/// The running game: its save file, its subsystems and the stack of screens.
/// </summary>
public sealed class GameLogic
{
    public static GameLogic Current;

    public readonly WindowState Window;
    public MusicPlayer Music = new MusicPlayer();
    public SaveData SaveFile;
    public SavingSystem savingSystem;
    public GuidanceSystem guidanceSystem;
    public GameStats Stats;
    public GameSettings Settings;
    public LeaderboardClient PastLeaderboardClient = new LeaderboardClient();
    public StarryLeaderboardClient StarryPastLeaderboardClient = new StarryLeaderboardClient();
    public ScoreManager Scores;

    /// <summary>
    /// Makes this the current game, with its subsystems on the given save file.
    /// </summary>
    public GameLogic(WindowState window, SaveData saveFile)
    {
        Current = this;
        this.Window = window;
        this.SaveFile = saveFile;
        this.savingSystem = new SavingSystem(saveFile);
        this.guidanceSystem = new GuidanceSystem(saveFile);
        this.Stats = new GameStats(saveFile);
        this.Settings = new GameSettings(saveFile);
        this.Scores = new ScoreManager();
    }

    public void EnqueueScreen(IScreen screen) => throw new NotImplementedException("issue 3");

    public void GoToMainMenu() => throw new NotImplementedException("issue 3");

    public void ReturnToEditor() => throw new NotImplementedException("issue 3");

    public void DisplayPauseMenu() => throw new NotImplementedException("issue 3");

    public GameState GetState() => throw new NotImplementedException("issue 3");

    public void ChangeScreen(Transition exit, Transition enter) => throw new NotImplementedException("issue 3");

    public void OpenWindow<TScreen>(object window) => throw new NotImplementedException("issue 5");
}
