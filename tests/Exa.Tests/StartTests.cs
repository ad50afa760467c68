/*
 * Drives a GameLogic one frame at a time with injected key presses, mouse clicks and raw SDL
 * keyboard state. The tests check the pause menu, the key capture screen, the order in which
 * stacked screens are entered, updated, drawn and exited, and screen transitions. Each test
 * instance gets a fresh game whose save file is a new temporary path. The assembly attribute runs
 * every test in the assembly one at a time, which matters because the key capture test writes into
 * SDL's shared keyboard state. RecordingScreen logs each call it receives, so the order of screen
 * callbacks can be compared as strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using SDL2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    private readonly GameLogic game = new GameLogic(new WindowState(IntPtr.Zero, IntPtr.Zero), new SaveData(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg")));

    /// <summary>
    /// The key only takes effect once a frame runs, so each press is followed by one 16 ms frame.
    /// </summary>
    private void Press(SDL.SDL_Keycode key)
    {
        this.game.Window.PressedKeys.Add(key);
        this.game.Frame(0.016f);
    }

    /// <summary>
    /// Moves the cursor, presses the left button, then runs one frame so the screens see the click.
    /// </summary>
    private void Click(Vector2 position)
    {
        this.game.Window.CursorPosition = position;
        this.game.Window.PressedButtons.Add(InputButton.Left);
        this.game.Frame(0.016f);
    }

    [Fact]
    public void PauseMenuClosesOnEscapeAndOnAClickOutsideButNotInside()
    {
        this.game.DisplayPauseMenu();
        Assert.IsType<ContextMenuScreen>(Assert.Single(this.game.Screens));
        this.Press(SDL.SDL_Keycode.SDLK_ESCAPE);
        Assert.Empty(this.game.Screens);

        this.game.DisplayPauseMenu();
        // This point lies inside the pause menu, so the menu stays. The click at (100,100) is
        // outside it and closes the menu.
        this.Click(new Vector2(1797f + 240f, 947f + 260f));
        Assert.Single(this.game.Screens);
        this.Click(new Vector2(100f, 100f));
        Assert.Empty(this.game.Screens);
    }

    [Fact]
    public void PauseMenuQuitRunsItsActionOnceAndSettingsOpensKeyCapture()
    {
        int quits = 0;
        // The fourth argument opens key capture and the fifth is the action counted as a quit. The
        // click below lands on the quit entry, which runs it once and closes the menu.
        var menu = new ContextMenuScreen(new Vector2(1000f, 1000f), false, () => { }, () => this.game.EnqueueScreen(new KeyboardScreen(this.game.KeyCapture)), () => quits++, EmptyHolder.None);
        this.game.EnqueueScreen(menu);
        this.Click(new Vector2(1000f + 13f + 100f, 1000f - 209f + 11f + 20f));
        Assert.Equal(1, quits);
        Assert.Empty(this.game.Screens);

        this.game.DisplayPauseMenu();
        // Clicking the settings entry of the pause menu leaves a KeyboardScreen as the only
        // screen.
        this.Click(new Vector2(1797f + 113f, 947f + 69f + 20f));
        Assert.IsType<KeyboardScreen>(Assert.Single(this.game.Screens));
    }

    [Fact]
    public void KeyCaptureClosesOnEscapeWithoutHandingOnAKey()
    {
        var keys = new List<SDL.SDL_Keycode>();
        this.game.KeyCapture.Listeners += keys.Add;
        this.game.EnqueueScreen(new KeyboardScreen(this.game.KeyCapture));
        this.Press(SDL.SDL_Keycode.SDLK_ESCAPE);
        Assert.Empty(this.game.Screens);
        Assert.Empty(keys);
    }

    [Fact]
    public void KeyCaptureHandsOnOneKeyWhenTwoAreHeld()
    {
        var keys = new List<SDL.SDL_Keycode>();
        this.game.KeyCapture.Listeners += keys.Add;
        this.game.EnqueueScreen(new KeyboardScreen(this.game.KeyCapture));
        // SDL_GetKeyboardState returns SDL's own key array, so setting bytes here marks A and B as
        // held. The finally block clears them so later tests do not see held keys.
        IntPtr state = SDL.SDL_GetKeyboardState(out int _);
        Marshal.WriteByte(state, (int)SDL.SDL_Scancode.SDL_SCANCODE_A, 1);
        Marshal.WriteByte(state, (int)SDL.SDL_Scancode.SDL_SCANCODE_B, 1);
        try
        {
            this.game.Frame(0.016f);
        }
        finally
        {
            Marshal.WriteByte(state, (int)SDL.SDL_Scancode.SDL_SCANCODE_A, 0);
            Marshal.WriteByte(state, (int)SDL.SDL_Scancode.SDL_SCANCODE_B, 0);
        }
        Assert.Single(keys);
        Assert.Empty(this.game.Screens);
    }

    [Fact]
    public void ScreensGetEnterAndExitAndOverlaysDrawOverTheScreenBelow()
    {
        var log = new List<string>();
        var desk = new RecordingScreen("desk", false, log);
        this.game.EnqueueScreen(desk);
        this.game.EnqueueScreen(new RecordingScreen("overlay", true, log));
        this.game.Frame(0.016f);
        // On the first frame both screens are entered, and the screen below an overlay is updated
        // and drawn before the overlay.
        Assert.Equal(new[] { "desk enter", "overlay enter", "desk update", "desk draw", "overlay update", "overlay draw" }, log);

        log.Clear();
        this.game.EnqueueScreen(new RecordingScreen("top", false, log));
        this.game.Frame(0.016f);
        // A non-overlay screen on top is the only one updated and drawn.
        Assert.Equal(new[] { "top enter", "top update", "top draw" }, log);

        log.Clear();
        this.game.GoToMainMenu();
        // GoToMainMenu exits screens from the top of the stack down.
        Assert.Equal(new[] { "top exit", "overlay exit", "desk exit" }, log);
    }

    [Fact]
    public void ChangeScreenRunsItsTransitionBeforeLeavingTheTopScreen()
    {
        var log = new List<string>();
        var progress = new List<float>();
        this.game.EnqueueScreen(new RecordingScreen("below", false, log));
        this.game.EnqueueScreen(new RecordingScreen("top", false, log));
        var exit = new Transition { Duration = 0.5f, OnProgress = progress.Add };
        // The exit transition lasts 0.5 s and reports its progress. The second ChangeScreen is
        // requested while the first is still running.
        this.game.ChangeScreen(exit, new Transition());
        this.game.ChangeScreen(new Transition(), new Transition());
        this.game.Frame(0.25f);
        Assert.False(this.game.GetState().IsReady());
        Assert.Equal(2, this.game.Screens.Count);
        this.game.Frame(0.25f);
        // Progress is reported at 0.5 and 1 over two 0.25 s frames. The top screen is removed only
        // when the exit transition finishes.
        Assert.Equal(new[] { 0.5f, 1f }, progress);
        Assert.Single(this.game.Screens);
        this.game.Frame(0.25f);
        Assert.True(this.game.GetState().IsReady());
        // After the third frame the game is ready again and one screen remains, so the second
        // request did not remove another screen.
        Assert.Single(this.game.Screens);
    }

    /// <summary>
    /// Each call appends "&lt;name&gt; &lt;call&gt;" to the shared log, and IsOverlay returns the
    /// flag given to the constructor.
    /// </summary>
    private sealed class RecordingScreen : IScreen
    {
        private readonly string name;
        private readonly bool overlay;
        private readonly List<string> log;

        public RecordingScreen(string name, bool overlay, List<string> log)
        {
            this.name = name;
            this.overlay = overlay;
            this.log = log;
        }

        public void Update(float deltaTime) => this.log.Add(this.name + " update");

        public void Draw(float deltaTime) => this.log.Add(this.name + " draw");

        public void Enter(bool fromGuidance) => this.log.Add(this.name + " enter");

        public void OnExit(bool exiting) => this.log.Add(this.name + " exit");

        public bool IsOverlay() => this.overlay;
    }
}
