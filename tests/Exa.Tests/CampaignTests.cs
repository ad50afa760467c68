/*
 * Drives GameLogic frame by frame, each frame 0.05 s long, to check the story pages, the terminal
 * conversations and their selection menu. Input is given by adding a key, or a button with a
 * cursor position, to the window and then running a frame. Results are read from the screen list,
 * the open windows, the current music, the save file's config and the list of sound handles not
 * yet stopped. xUnit builds a new instance for each test, so each test gets its own GameLogic on a
 * save file with a fresh GUID name. Timings in the tests are counted in whole steps.
 */
using System;
using System.IO;
using SDL2;
using Xunit;

public class CampaignTests
{
    /// <summary>
    /// Seconds per simulated frame, so 0.6 s of Frames is 12 frames and 0.2 s is 4.
    /// </summary>
    private const float Step = 0.05f;
    /// <summary>
    /// Campaign keys, passed as they stand to VignetteScreen, CampaignLookup.Find and the
    /// Ember2CutsceneScreen constructor; the save keys the tests check are built from these
    /// strings.
    /// </summary>
    private const string First = "-1969055312";
    private const string Terminal = "-1969030217";
    /// <summary>
    /// The menu's click targets in the last test are offsets from this point, so they follow
    /// defaultBasePosition if it moves.
    /// </summary>
    private static readonly Vector2 TerminalPosition = Ember2CutsceneScreen.defaultBasePosition;

    /// <summary>
    /// A zero window handle and renderer are enough here, and the GUID file name keeps saved
    /// progress from leaking between tests.
    /// </summary>
    private readonly GameLogic game = new GameLogic(new WindowState(IntPtr.Zero, IntPtr.Zero), new SaveData(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg")));

    public CampaignTests()
    {
        // Playing is a static list that keeps a handle until it is stopped, so handles left by an
        // earlier test would make Playing(...) report sounds this test never started.
        SoundPlayer.Playing.Clear();
    }

    private void Frames(float seconds)
    {
        // Rounding, not truncating, keeps a quotient such as 0.6f / 0.05f from losing a frame if
        // it comes out just under 12.
        for (int i = 0; i < (int)Math.Round(seconds / Step); i++)
        {
            this.game.Frame(Step);
        }
    }

    private void Press(SDL.SDL_Keycode key)
    {
        // The key joins the pressed set before the frame runs, so the screens see it during that
        // one frame.
        this.game.Window.PressedKeys.Add(key);
        this.game.Frame(Step);
    }

    /// <summary>
    /// Two presses: the first completes the text, the second turns to the next entry.
    /// </summary>
    private void Advance()
    {
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
    }

    private void Click(Vector2 position)
    {
        // The cursor moves before the button is added, so the press is seen at this position in
        // the same frame.
        this.game.Window.CursorPosition = position;
        this.game.Window.PressedButtons.Add(InputButton.Left);
        this.game.Frame(Step);
    }

    private string Saved(string key)
    {
        // Else(null) turns a missing key into null, which the tests read as "nothing saved yet".
        return this.game.SaveFile.Config.GetValue(key).Else(null);
    }

    private static bool Playing(Sound sound)
    {
        // A sound counts as playing while any handle for it is still in the list;
        // ResourceManager.StopSound takes a handle out.
        return SoundPlayer.Playing.Exists(handle => handle.Sound == sound);
    }

    private static Ember2CutsceneScreen Conversation(int conversation, Maybe<Action> onClose)
    {
        // Opens the conversation with the given index of the Terminal campaign at the default base
        // position; onClose is what the conversation runs when it finishes on its own.
        return new Ember2CutsceneScreen(Terminal, conversation, TerminalPosition, true, false, onClose);
    }

    [Fact]
    public void StoryPageCompletesOnInputTurnsOnlyAQuarterSecondAfterTypingAndHoldsAFadeOut()
    {
        Sound[] voices = Assets.Sounds.VignetteVoices.Voices01;
        this.game.EnqueueScreen(new VignetteScreen(First));
        // Music for the campaign starts as soon as the story screen is queued, before any frame
        // runs.
        Assert.Same(CampaignLookup.Find(First).GetValue().Music, this.game.Music.Playing.GetValue());
        this.Frames(1.0f);
        Assert.True(Playing(voices[0]));

        // The first press only completes the typing, so the page's voice keeps going; the second
        // press turns the page and stops it.
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
        Assert.True(Playing(voices[0]));
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
        Assert.False(Playing(voices[0]));

        // The page without a character: typed after 0.42 s, turned only 0.25 s later.
        this.Frames(0.5f);
        // This press comes about 0.55 s into the page, some 0.13 s after typing ends, inside the
        // 0.25 s wait, so the page does not turn and Leaving stays silent.
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
        Assert.False(Playing(Assets.Sounds.Leaving));
        this.Frames(0.2f);
        // Now about 0.8 s in, past 0.42 + 0.25 = 0.67 s, so the turn goes through and Leaving
        // starts.
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
        Assert.True(Playing(Assets.Sounds.Leaving));

        // The FadeOut page holds its text and voice for 1.8 s, whatever is pressed.
        this.Frames(1.5f);
        // The press lands about 1.55 s into the hold; 0.15 s later (1.7 s) the next voice has not
        // started, and at 1.9 s it has, so the press did not shorten the 1.8 s.
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
        this.Frames(0.15f);
        Assert.False(Playing(voices[1]));
        this.Frames(0.2f);
        Assert.True(Playing(voices[1]));
        // The story is still open after the fade-out page.
        Assert.Single(this.game.Screens);
    }

    [Theory]
    [InlineData(First, 4, 0)]
    [InlineData("-1969029571", 2, -1)]
    public void LastPageReportsProgressOpensTheDropExaWindowForAFirstCampaignAndLeaves(string campaign, int pages, int window)
    {
        this.game.EnqueueScreen(new VignetteScreen(campaign));
        for (int page = 1; page <= pages; page++)
        {
            // Three seconds is enough to finish typing each page, and progress must stay unsaved
            // until Return on the last page.
            this.Frames(3.0f);
            Assert.Null(this.Saved("Campaign/" + campaign));
            this.Press(SDL.SDL_Keycode.SDLK_RETURN);
        }

        Assert.Empty(this.game.Screens);
        // The campaign is reported only when the story leaves through its last page, stored as
        // "0".
        Assert.Equal("0", this.Saved("Campaign/" + campaign));
        // A negative window means no drop window is expected; otherwise exactly one
        // StartCampaignDropExaWindow must be open over the desktop, carrying that campaign index.
        if (window < 0)
        {
            Assert.Empty(this.game.OpenWindows);
        }
        else
        {
            object opened = Assert.Single(this.game.OpenWindows[typeof(DesktopScreen)]);
            Assert.Equal(window, Assert.IsType<StartCampaignDropExaWindow>(opened).CampaignIndex);
        }
    }

    [Fact]
    public void EscapeLeavesAStoryWithoutReportingProgress()
    {
        this.game.EnqueueScreen(new VignetteScreen(First));
        this.Frames(1.0f);
        // Escape mid-page closes the story, stops its voice and saves nothing, so progress depends
        // on reaching the last page.
        this.Press(SDL.SDL_Keycode.SDLK_ESCAPE);
        Assert.Empty(this.game.Screens);
        Assert.False(Playing(Assets.Sounds.VignetteVoices.Voices01[0]));
        Assert.Null(this.Saved("Campaign/" + First));
        Assert.Empty(this.game.OpenWindows);
    }

    [Fact]
    public void AChoiceIsRecordedPicksTheLaterLinesAndTheLastEntryFinishesThroughTheFadeOut()
    {
        Sound[] voices = Assets.Sounds.VoiceLines.Vignette7;
        int closed = 0;
        // The close action only counts calls, so the test can tell a normal finish (one call) from
        // an escape (none).
        this.game.EnqueueScreen(Conversation(0, (Action)(() => closed++)));
        this.Frames(0.6f);
        Assert.True(Playing(voices[0]));
        this.Advance();
        Assert.False(Playing(voices[0]));

        // The Player entry (1) offers two lines; key 2 picks the second.
        this.Press(SDL.SDL_Keycode.SDLK_2);
        Assert.Equal("1", this.Saved("Choice/" + Terminal + "/0/1"));
        this.Press(SDL.SDL_Keycode.SDLK_SPACE);
        // The extra frame lets the next entry start its voice before the check.
        this.game.Frame(Step);
        // The picked line decides the voice: voices[2] plays and voices[1], the unpicked line's,
        // does not.
        Assert.True(Playing(voices[2]));
        Assert.False(Playing(voices[1]));

        this.Advance();
        this.game.Frame(Step);
        Assert.True(Playing(voices[3]));
        this.Advance();
        // The conversation is marked finished on the last advance, yet its screen stays for the
        // fade-out, which has ended within 0.6 s.
        Assert.Equal("True", this.Saved("Vignette/" + Terminal + "/0"));
        Assert.Single(this.game.Screens);
        this.Frames(0.6f);
        Assert.Empty(this.game.Screens);
        // The close action ran exactly once, at the end of the fade-out.
        Assert.Equal(1, closed);
    }

    [Fact]
    public void ACrashBlacksOutThenResumesAndTheTakeoverEndsAtTheEndScreen()
    {
        CampaignItem campaign = CampaignLookup.Find(Terminal).GetValue();
        this.game.EnqueueScreen(Conversation(1, EmptyHolder.None));
        this.Frames(0.6f);
        // Conversation 1 opens without any of the Vignette7 voices.
        Assert.DoesNotContain(Assets.Sounds.VoiceLines.Vignette7, Playing);
        this.Advance();
        // Advancing into the crash plays TerminalCrash and stops the music.
        Assert.True(Playing(Assets.Sounds.TerminalCrash));
        Assert.False(this.game.Music.Playing.HasValue());

        // Five seconds of black: input is ignored and the music returns at their end.
        this.Frames(2.5f);
        // These presses fall inside the black, about 2.6 s after the crash, and change nothing.
        this.Advance();
        this.Frames(2.3f);
        // At about 4.9 s the music is still off; at about 5.1 s the campaign's own music is back.
        Assert.False(this.game.Music.Playing.HasValue());
        this.Frames(0.2f);
        Assert.Same(campaign.Music, this.game.Music.Playing.GetValue());

        // The crash entry, then the Takeover entry and the last one in the red mode.
        this.Frames(0.4f);
        this.Advance();
        // After the crash entry the conversation is not yet finished; it is marked only after the
        // Takeover entry and the last one.
        Assert.Null(this.Saved("Vignette/" + Terminal + "/1"));
        this.Frames(0.4f);
        this.Advance();
        this.Advance();
        Assert.Equal("True", this.Saved("Vignette/" + Terminal + "/1"));
        // This conversation ends on an EndScreen rather than just closing, and the letter key
        // below is enough to dismiss it.
        Assert.IsType<EndScreen>(Assert.Single(this.game.Screens));
        this.Press(SDL.SDL_Keycode.SDLK_a);
        Assert.Empty(this.game.Screens);
    }

    [Fact]
    public void EscapeEndsAConversationWithoutItsCloseActionOrFinishing()
    {
        int closed = 0;
        this.game.EnqueueScreen(Conversation(0, (Action)(() => closed++)));
        this.Frames(0.6f);
        // Escape leaves before the end, so after a 0.6 s fade the screen is gone, yet onClose
        // never ran and nothing is marked finished.
        this.Press(SDL.SDL_Keycode.SDLK_ESCAPE);
        this.Frames(0.6f);
        Assert.Empty(this.game.Screens);
        Assert.Equal(0, closed);
        Assert.Null(this.Saved("Vignette/" + Terminal + "/0"));
    }

    [Fact]
    public void SelectionMenuLeavesOnEscape()
    {
        this.game.EnqueueScreen(new TerminalMenuScreen(CampaignLookup.Find(Terminal).GetValue(), TerminalPosition));
        // One frame runs with the menu queued before Escape is pressed.
        this.game.Frame(Step);
        this.Press(SDL.SDL_Keycode.SDLK_ESCAPE);
        Assert.Empty(this.game.Screens);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void SelectionMenuOpensAConversationOnlyOnceTheSaveMarksItFinished(int conversation)
    {
        // Conversation 0's button sits at y offset 451, conversation 1's at 389.
        Vector2 button = TerminalPosition + new Vector2(240f, conversation == 0 ? 461f : 399f);
        // The click points add 10 to those offsets, so each lands inside its button.
        Vector2 other = TerminalPosition + new Vector2(240f, conversation == 0 ? 399f : 461f);
        this.game.EnqueueScreen(new TerminalMenuScreen(CampaignLookup.Find(Terminal).GetValue(), TerminalPosition));
        // Before the save marks the conversation finished, clicking its button opens nothing.
        this.Click(button);
        Assert.Single(this.game.Screens);

        this.game.SaveFile.SetVignetteFinished(Terminal, conversation);
        // Clicking the other conversation's button, which the save has not marked, still opens
        // nothing.
        this.Click(other);
        Assert.Single(this.game.Screens);
        this.Click(button);
        // The conversation opens above the menu, which stays at index 0.
        Assert.IsType<Ember2CutsceneScreen>(this.game.Screens[1]);
    }
}
