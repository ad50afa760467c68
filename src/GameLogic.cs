using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SDL2;

/// <summary>
/// The running game: its save file, its subsystems and the stack of screens. Each frame the top
/// screen gets Update and Draw, and so do the screens below it while the one above is an overlay
/// or not opaque.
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
    /// Hands on the key that the key-capture screen catches.
    /// </summary>
    public readonly EventPool<SDL.SDL_Keycode> KeyCapture = new EventPool<SDL.SDL_Keycode>();

    private readonly List<IScreen> screens = new List<IScreen>();
    private Transition transition;
    private Action afterTransition;
    private float transitionTime;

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

    public IReadOnlyList<IScreen> Screens => this.screens;

    /// <summary>
    /// The windows open on each type of screen.
    /// </summary>
    public readonly Dictionary<Type, List<object>> OpenWindows = new Dictionary<Type, List<object>>();

    /// <summary>
    /// Runs frames until no screen is left or the window is closed.
    /// </summary>
    public void Run()
    {
        var clock = Stopwatch.StartNew();
        while (this.screens.Count > 0 && Input.ReadEvents(this.Window))
        {
            float deltaTime = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            this.Frame(deltaTime);
            SDL.SDL_Delay(16);
        }
    }

    /// <summary>
    /// One frame with the input already in the window's sets: the visible screens from the lowest
    /// up, then the running transition; the frame's input is then cleared.
    /// </summary>
    public void Frame(float deltaTime)
    {
        ((IRenderTarget)this.Window).Clear(Color.Black);
        int lowest = this.screens.Count - 1;
        while (lowest > 0 && (this.screens[lowest].IsOverlay() || !this.screens[lowest].IsOpaque()))
        {
            lowest--;
        }
        foreach (IScreen screen in this.screens.Skip(Math.Max(lowest, 0)).ToList())
        {
            if (this.screens.Contains(screen))
            {
                screen.Update(deltaTime);
                screen.Draw(deltaTime);
            }
        }
        this.AdvanceTransition(deltaTime);
        ((IRenderTarget)this.Window).Present();
        Input.EndFrame(this.Window);
    }

    public void EnqueueScreen(IScreen screen)
    {
        this.screens.Add(screen);
        screen.Enter(false);
    }

    /// <summary>
    /// This program has no main menu, so every screen is left.
    /// </summary>
    public void GoToMainMenu()
    {
        while (this.screens.Count > 0)
        {
            this.RemoveTop();
        }
    }

    /// <summary>
    /// This program has no editor, so every screen is left.
    /// </summary>
    public void ReturnToEditor()
    {
        this.GoToMainMenu();
    }

    /// <summary>
    /// Opens the pause menu, or closes it when it is the top screen.
    /// </summary>
    public void DisplayPauseMenu()
    {
        if (this.screens.Count > 0 && this.screens[this.screens.Count - 1] is ContextMenuScreen)
        {
            this.RemoveTop();
            return;
        }
        this.EnqueueScreen(new ContextMenuScreen(
            new Vector2(Input.ScreenWidth / 2f - 123f, Input.ScreenHeight / 2f + 133f),
            false,
            () => { },
            () => this.EnqueueScreen(new KeyboardScreen(this.KeyCapture)),
            this.ReturnToEditor,
            (Action)this.GoToMainMenu));
    }

    /// <summary>
    /// Not ready while a transition runs.
    /// </summary>
    public GameState GetState()
    {
        return new GameState(this.transition == null);
    }

    /// <summary>
    /// Leaves the top screen once the exit transition has run, then runs the enter transition. A
    /// change asked for while one runs is ignored.
    /// </summary>
    public void ChangeScreen(Transition exit, Transition enter)
    {
        if (this.transition == null)
        {
            this.StartTransition(exit, () =>
            {
                if (this.screens.Count > 0)
                {
                    this.RemoveTop();
                }
                this.StartTransition(enter, null);
            });
        }
    }

    /// <summary>
    /// Keeps the window among the windows open on screens of type TScreen.
    /// </summary>
    public void OpenWindow<TScreen>(object window)
    {
        List<object> windows;
        if (!this.OpenWindows.TryGetValue(typeof(TScreen), out windows))
        {
            windows = new List<object>();
            this.OpenWindows[typeof(TScreen)] = windows;
        }
        windows.Add(window);
    }

    private void StartTransition(Transition next, Action after)
    {
        this.transition = next;
        this.afterTransition = after;
        this.transitionTime = 0f;
        next.Cue.IfSome(cue => SoundPlayer.Play(cue, 1f));
    }

    /// <summary>
    /// OnProgress gets the share of the Duration that has run, from 0 to 1; a Duration of 0 ends
    /// at the first frame.
    /// </summary>
    private void AdvanceTransition(float deltaTime)
    {
        if (this.transition == null)
        {
            return;
        }
        this.transitionTime += deltaTime;
        float progress = this.transition.Duration > 0f ? Math.Min(1f, this.transitionTime / this.transition.Duration) : 1f;
        if (this.transition.OnProgress != null)
        {
            this.transition.OnProgress(progress);
        }
        if (progress >= 1f)
        {
            Action after = this.afterTransition;
            this.transition = null;
            if (after != null)
            {
                after();
            }
        }
    }

    private void RemoveTop()
    {
        IScreen screen = this.screens[this.screens.Count - 1];
        this.screens.RemoveAt(this.screens.Count - 1);
        screen.OnExit(true);
    }
}
