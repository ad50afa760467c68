/*
 * Runs a full-screen terminal cutscene that plays one of a vignette's two guided conversations,
 * and also draws the terminal selection menu that launches it. Each Update first wraps the caret
 * timer. It then gives priority in turn to a pending crash blackout, the takeover mode, and any
 * fade-in or fade-out, and each of these returns before the dialogue runs. Otherwise it draws the
 * terminal, types out the current Ember2 line or shows choices for other entries, and advances
 * conversationIndex on input. The entry being entered can trigger a crash or a takeover. Static
 * flicker and wave state are shared by every instance and by DrawSelectionMenu, so their timing
 * carries over between screens.
 */
using System;
using System.Collections.Generic;
using SDL2;

public sealed class Ember2CutsceneScreen : IScreen
{
    #region Props
    /// <summary>
    /// Voice clips for the lines spoken in Guided0, indexed by the running count built in
    /// GetVoiceLine. The field stays None for vignettes not listed in the
    /// constructor, and those vignettes play no voice.
    /// </summary>
    private readonly Maybe<Sound[]> voiceLines = EmptyHolder.None;
    #endregion

    #region Fields
    /// <summary>
    /// Vignette id, used for the campaign lookup, the save file's finished flags, choice stats and
    /// the voice-clip selection.
    /// </summary>
    private readonly string vignette;
    /// <summary>
    /// 0 selects Guided0 and any other value selects Guided1; only conversation 0 can have voice
    /// clips.
    /// </summary>
    private readonly int conversation;
    private readonly Vignette vignetteInfo;
    private readonly Vector2 basePosition;
    private readonly bool allowSkip;
    /// <summary>
    /// Index of the current entry in the guided list. After a choice is picked it already points
    /// one past the choice entry, which is why the held display reads entries at index - 1 and
    /// index - 2.
    /// </summary>
    private int conversationIndex;
    /// <summary>
    /// Last option picked. It is kept across entries, and getCurrentPart and GetVoiceLine use it to
    /// pick the variant line that follows the choice, capped at the entry's last line.
    /// </summary>
    private int choiceIndex;
    /// <summary>
    /// True from the frame an option is picked until the next advance press; while it is set, the
    /// picked option and the line before it stay on screen.
    /// </summary>
    private bool stillDisplayVignetteChoice;
    /// <summary>
    /// Seconds of black screen left after a Crash entry; nothing else runs until it reaches zero.
    /// </summary>
    private float crashDelay;
    /// <summary>
    /// Once a Takeover entry sets this, it is never cleared, so TakeoverUpdate runs the rest
    /// of the conversation.
    /// </summary>
    private bool takeover;
    /// <summary>
    /// Seconds to wait before the dialogue or takeover text runs; the terminal is still drawn while
    /// it counts down.
    /// </summary>
    private float pauseDelay;
    /// <summary>
    /// Seconds since the current line started; divided by TextTiming.SecondsPerCharacter it gives
    /// the number of characters shown.
    /// </summary>
    private float currentVignetteTime;
    /// <summary>
    /// Opacity of the unpicked options after a pick: set to 1, then lowered by 10 per second, so
    /// they vanish in 0.1 s.
    /// </summary>
    private float currentVignetteChoiceTime;
    /// <summary>
    /// Stops the voice clip from restarting every frame; it is reset when a new entry begins.
    /// </summary>
    private bool hasPlayedRelevantSoundForThisLineYet;
    /// <summary>
    /// Kept in [0, 1.5) by Update and drives the caret bounce.
    /// </summary>
    private float accumulatedDeltaTime;
    /// <summary>
    /// Run when the fade-out completes; Escape clears it.
    /// </summary>
    private Maybe<Action> onClose;
    /// <summary>
    /// Fade-in progress, rising from 0 to 1 at 2 per second (0.5 s); None when no fade-in is
    /// running.
    /// </summary>
    private Maybe<float> fadeInReverse = EmptyHolder.None;
    /// <summary>
    /// Fade-out progress, rising from 0 to 1 at 2 per second; set by Escape or by finishing the
    /// last entry.
    /// </summary>
    private Maybe<float> fadingOutToNextScreen = EmptyHolder.None;
    /// <summary>
    /// Handle of the playing voice clip, kept so FreeSound can stop it.
    /// </summary>
    private Maybe<SoundHandle> vignetteVoicelineSound = EmptyHolder.None;
    private static Time lastTerminalFlickerTime;
    internal static readonly Vector2 defaultBasePosition = new Vector2(1390f, 892f);
    /// <summary>
    /// Length in seconds of one caret bounce cycle, and also the rate in radians per second at
    /// which totalWaveTime advances.
    /// </summary>
    private static readonly float terminalEffectQuickness = 1.5f;
    private static float scanlineShift = 0f;
    private static float standardScanlineShift = 0f;
    private static int scanlineSwap = 0;
    private static float totalWaveTime = 0f;
    #endregion

    #region Methods
    /// <summary>
    /// If skipFadeIn is true, no fade runs and the dialogue waits 0.5 s instead. If false, the
    /// field starts at 0 and the fade-in plays first. triggerOnClose runs after a normal fade-out
    /// but not after Escape.
    /// </summary>
    public Ember2CutsceneScreen(string vignette, int conversation, Vector2 basePosition, bool allowSkip, bool skipFadeIn, Maybe<Action> triggerOnClose)
    {
        this.vignette = vignette;
        this.conversation = conversation;
        // The vignette id must resolve in CampaignLookup; the item's Vignette supplies both guided
        // conversations.
        vignetteInfo = CampaignLookup.Find(vignette).GetValue().Vignette;
        this.basePosition = basePosition;
        this.allowSkip = allowSkip;
        onClose = triggerOnClose;
        if (skipFadeIn)
        {
            pauseDelay = 0.5f;
        }
        else
        {
            this.fadeInReverse = 0f;
        }

        // Only play sounds for a few specific vignettes
        if (vignette == StringLookup.Get(-1969055429))
        {
            voiceLines = Assets.Sounds.VoiceLines.Vignette1;
        }
        else if (vignette == StringLookup.Get(-1969056827))
        {
            voiceLines = Assets.Sounds.VoiceLines.Vignette2;
        }
        else if (vignette == StringLookup.Get(-1969059254))
        {
            voiceLines = Assets.Sounds.VoiceLines.Vignette3;
        }
        else if (vignette == StringLookup.Get(-1969029934))
        {
            voiceLines = Assets.Sounds.VoiceLines.Vignette4;
        }
        else if (vignette == StringLookup.Get(-1969030611))
        {
            voiceLines = Assets.Sounds.VoiceLines.Vignette5;
        }
        else if (vignette == StringLookup.Get(-1969030299))
        {
            voiceLines = Assets.Sounds.VoiceLines.Vignette6;
        }
        else if (vignette == StringLookup.Get(-1969030217))
        {
            voiceLines = Assets.Sounds.VoiceLines.Vignette7;
        }
    }

    /// <summary>
    /// Compared against the same string as the first voice-line branch, so this vignette gets both
    /// the Vignette1 clips and the sliding DLC layout.
    /// </summary>
    private bool isDlcCampaignEnding => vignette == StringLookup.Get(-1969055429);

    public void OnExit(bool exiting)
    {
        // Restores the music: the campaign item's own track if it is a vignette item, otherwise
        // the default track.
        CampaignItem item = CampaignLookup.Find(vignette).GetValue();
        Item music = item.Kind == ItemKind.Vignette ? item.Music : Assets.Music.Default;
        GameLogic.Current.Music.Play(music);
        SoundPlayer.Play(Assets.Sounds.TerminalNextLine, 1f);
    }

    public void OnResume()
    {
    }

    bool IScreen.ScreenWantsToControlMouseInTests() { return false; }

    /// <summary>
    /// Draws the terminal in its menu layout (flicker fade-in 1). If allowSelection is set, it also
    /// draws two buttons: the one at y 451 starts conversation 0 and the one at y 389 starts
    /// conversation 1. A click enqueues a new cutscene at the same position, with skipping allowed,
    /// the fade-in on and no close action.
    /// </summary>
    public static void DrawSelectionMenu(CampaignItem campaign, Vector2 position, float deltaTime, bool allowSelection)
    {
        SceneRenderer.DrawScaled(Assets.Textures.Terminal.BlackScreen, Color.White, position + new Vector2(-21f, -21f), new Vector2(1481f, 917f));
        PerformTerminalTextInternal(1f, position, deltaTime);

        if (allowSelection)
        {
            // A mission that cannot be played shows the locked button and takes no input.
            if (campaign.CanPlayFirstMission())
            {
                // The save file's finished flag for this conversation is passed as
                // hasBeenCompleted, so the button highlights and reacts to clicks only when that
                // flag is set.
                bool isFinished = GameLogic.Current.SaveFile.IsVignetteFinished(campaign.VignetteId, 0);
                if (PerformTerminalOption(LocalizationFactory.Make(StringLookup.Get(-1969089898), string.Empty).GetText(), position + new Vector2(230f, 451f), isFinished))
                {
                    GameLogic.Current.EnqueueScreen(new Ember2CutsceneScreen(campaign.VignetteId, 0, position, true, false, EmptyHolder.None));
                }
            }
            else
            {
                SceneRenderer.Draw(Assets.Textures.Terminal.ButtonLocked, position + new Vector2(230f, 451f));
            }

            if (campaign.CanPlaySecondMission())
            {
                bool isFinished = GameLogic.Current.SaveFile.IsVignetteFinished(campaign.VignetteId, 1);
                if (PerformTerminalOption(LocalizationFactory.Make(StringLookup.Get(-1969089878), string.Empty).GetText(), position + new Vector2(230f, 389f), isFinished))
                {
                    GameLogic.Current.EnqueueScreen(new Ember2CutsceneScreen(campaign.VignetteId, 1, position, true, false, EmptyHolder.None));
                }
            }
            else
            {
                SceneRenderer.Draw(Assets.Textures.Terminal.ButtonLocked, position + new Vector2(230f, 389f));
            }
        }
    }

    private static void UpdateFlicker(float deltaTime)
    {
        float secondsSinceFlicker = (Time.Now() - lastTerminalFlickerTime).TotalSeconds();
        // The seconds since the last flicker are passed as the chance, so the longer the terminal
        // goes without a flicker, the likelier the next one.
        if (GameConstants.Random.Chance(secondsSinceFlicker))
        {
            lastTerminalFlickerTime = Time.Now();
            // Each of the three effects is rerolled on even odds. A reroll resets the effect to 0
            // nine times in ten and otherwise takes a value from Random.Range. scanlineSwap values
            // 1 and 2 pick the left and right scanline textures, and the two shifts move scanline
            // layers horizontally in pixels.
            if (GameConstants.Random.Chance(0.5f))
            {
                scanlineSwap = GameConstants.Random.Chance(0.9f) ? 0 : GameConstants.Random.Range(1, 3);
            }
            if (GameConstants.Random.Chance(0.5f))
            {
                standardScanlineShift = GameConstants.Random.Chance(0.9f) ? 0 : GameConstants.Random.Range(-5, 6);
            }
            if (GameConstants.Random.Chance(0.5f))
            {
                scanlineShift = GameConstants.Random.Chance(0.9f) ? 0 : GameConstants.Random.Range(-5, 6);
            }
        }
        // totalWaveTime is wrapped to stay no higher than 2π, and it feeds the cosine pulse of the
        // slow scanline layer.
        totalWaveTime += terminalEffectQuickness * deltaTime;
        while (totalWaveTime > 2f * (float)Math.PI)
        {
            totalWaveTime -= 2f * (float)Math.PI;
        }
    }

    /// <summary>
    /// flickerFadeIn is 1 for the menu layout and 0 for the dialogue layout. It maps to a
    /// horizontal shift from -627 to 0, so at 0 the panel narrows from 1332 to about 661 px (1332 -
    /// 627 × 1.07) and the scanline and oscilloscope layers move 627 px left. The bright scanline
    /// fades in with flickerFadeIn while the animated layers fade out.
    /// </summary>
    private static void PerformTerminalTextInternal(float flickerFadeIn, Vector2 position, float deltaTime)
    {
        UpdateFlicker(deltaTime);
        float shift = Utility.Remap(flickerFadeIn, 0f, 1f, -627f, 0f);

        SceneRenderer.DrawTextureInBounds(Assets.Textures.Terminal.Panel, Color.White, Bounds2.WithSize(position, new Vector2(1332f + shift * 1.07f, 896f)));
        SceneRenderer.Draw(Assets.Textures.Terminal.Title, position + new Vector2(28f, 20f));

        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.ScanlineBright, Color.White.WithAlpha(flickerFadeIn), position + new Vector2(664f + shift, -16f));
        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.ScanlineSlow, Color.White.WithAlpha((1f - flickerFadeIn) * (0.4f + 0.1f * (float)Math.Cos(totalWaveTime))), position + new Vector2(664f + shift, -16f));
        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.ScanlineToggle, Color.White.WithAlpha(1f - flickerFadeIn), position + new Vector2(664f + shift, -16f));
        SceneRenderer.DrawTextureColored(scanlineSwap == 1 ? Assets.Textures.Terminal.ScanlineLeft : Assets.Textures.Terminal.ScanlineStandard, Color.White.WithAlpha(1f - flickerFadeIn), position + new Vector2(664f + shift + standardScanlineShift, -16f));
        SceneRenderer.DrawTextureColored(scanlineSwap == 2 ? Assets.Textures.Terminal.ScanlineRight : Assets.Textures.Terminal.Scanline, Color.White.WithAlpha(1f - flickerFadeIn), position + new Vector2(664f + shift + scanlineShift, -16f));

        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.Oscilloscope, Color.White.WithAlpha(1f - flickerFadeIn), position + new Vector2(755f + shift, 92f));
        SceneRenderer.DrawTextureRegion(Assets.Textures.Terminal.Oscilloscope, Color.White.WithAlpha(1f - flickerFadeIn), position + new Vector2(755f + shift, 648f), Assets.Textures.Terminal.Oscilloscope.Size, Bounds2.WithSize(0f, 0f, 1f, 1f), BlendMode.Normal, SamplerState.Wrap);
    }

    /// <summary>
    /// Draws a terminal button with centered text and returns true only on a frame where the left
    /// button is pressed while the mouse is over it. When hasBeenCompleted is false, the button is
    /// drawn disabled, never hovers and never returns true.
    /// </summary>
    private static bool PerformTerminalOption(string text, Vector2 position, bool hasBeenCompleted)
    {
        Bounds2 bounds = Bounds2.WithSize(position, Assets.Textures.Terminal.ButtonAvailable.Size);
        bool hovering = hasBeenCompleted && bounds.Contains(Input.MousePosition());

        // Button: hovered / not hovered
        if (!hasBeenCompleted)
        {
            SceneRenderer.Draw(Assets.Textures.Terminal.ButtonDisabled, position);
        }
        else if (hovering)
        {
            SceneRenderer.Draw(Assets.Textures.Terminal.ButtonHover, position);
        }
        else
        {
            SceneRenderer.Draw(Assets.Textures.Terminal.ButtonAvailable, position);
        }

        // Centered text
        SceneRenderer.DrawText(text, bounds.Center + new Vector2(4f, -11f), Assets.Fonts.TerminalButton, Color.Black, TextAlignment.Center, 1f, 0.6f, float.MaxValue, float.MaxValue, 0, default(Color), int.MaxValue, null, 0f, default(Color), false, true);

        return hovering && Input.IsButtonPressed(InputButton.Left);
    }

    /// <summary>
    /// opacity scales both the 65% black dimming and the background art; the DLC ending uses its
    /// own backdrop at 40% of that opacity.
    /// </summary>
    private void ScreenUpdateVignetteTerminal(float opacity)
    {
        SceneRenderer.DrawQuad(Color.Black.WithAlpha(0.65f * opacity), Input.ScreenBounds());
        if (isDlcCampaignEnding)
        {
            SceneRenderer.DrawTextureColored(Assets.Textures.Dlc.Background, Color.White.WithAlpha(opacity * 0.4f), new Vector2(0f, 243f) + Assets.Textures.Dlc.Background.Offset);
        }
        else
        {
            SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.Ember2Background, Color.White.WithAlpha(opacity), new Vector2(1945f, 325f));
            SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.Ember2Overlay, Color.White.WithAlpha(opacity), new Vector2(2222f, 991f));
        }
    }

    public void Update(float deltaTime)
    {
        accumulatedDeltaTime += deltaTime;
        // Wraps the caret timer into [0, 1.5) so its cosine bounce repeats every 1.5 s.
        while (accumulatedDeltaTime >= terminalEffectQuickness)
        {
            accumulatedDeltaTime -= terminalEffectQuickness;
        }

        // Pause before starting the terminal crash.
        if (crashDelay > 0f)
        {
            // The whole screen stays black, sound is kept unmuted and nothing else runs. When the
            // delay runs out, the music of the item looked up by that id starts, and the next
            // frame goes on with the dialogue after pauseDelay.
            crashDelay -= deltaTime;
            SceneRenderer.DrawQuad(Color.Black, Input.ScreenBounds());
            GameConstants.Muted = false;
            if (crashDelay <= 0f)
            {
                GameLogic.Current.Music.Play(CampaignLookup.Find(StringLookup.Get(-1969030217)).GetValue().Music);
            }
            return;
        }

        if (takeover)
        {
            // Once takeover is set, every later frame goes to TakeoverUpdate.
            TakeoverUpdate(deltaTime);
            return;
        }

        #region Vignette Graphic
        // During either fade only the terminal is drawn and the method returns, so no dialogue
        // input is read.
        if (fadeInReverse.HasValue() || fadingOutToNextScreen.HasValue())
        {
            float percent = 0f;
            if (fadeInReverse.HasValue())
            {
                // percent runs from 1 to 0 during the fade-in and is computed before the step, so
                // the first frame shows the menu layout. During the fade-out it runs from 0 to 1.
                // It weights the menu layout and is the inverse of the background opacity.
                percent = 1f - fadeInReverse.GetValue();
                fadeInReverse = fadeInReverse.GetValue() + (deltaTime * 2f);
                if (fadeInReverse.GetValue() >= 1f)
                {
                    fadeInReverse = EmptyHolder.None; // End fade-in
                }
            }
            else if (fadingOutToNextScreen.HasValue()) // Fading out
            {
                percent = fadingOutToNextScreen.GetValue();
                fadingOutToNextScreen = fadingOutToNextScreen.GetValue() + deltaTime * 2f;
                if (fadingOutToNextScreen.GetValue() >= 1f)
                {
                    // When progress reaches 1, it returns to the main menu and then runs onClose
                    // if one is still set.
                    GameLogic.Current.GoToMainMenu();
                    onClose.IfSome(action => action());
                }
            }

            // Slide vignette off screen
            Vector2 tempBasePosition = basePosition;
            // The DLC ending keeps the dialogue layout and slides the terminal instead, eased by
            // EaseOutQuart(percent): it enters from up to 4000 px to the left during the fade-in
            // and leaves up to 4000 px to the right during the fade-out.
            if (isDlcCampaignEnding)
            {
                if (fadeInReverse.HasValue())
                {
                    tempBasePosition.X -= Utility.EaseOutQuart(percent) * 4000f;
                }
                else if (fadingOutToNextScreen.HasValue())
                {
                    tempBasePosition.X += Utility.EaseOutQuart(percent) * 4000f;
                }
            }

            ScreenUpdateVignetteTerminal(1f - percent);
            SceneRenderer.DrawScaled(Assets.Textures.Terminal.BlackScreen, Color.White, tempBasePosition + new Vector2(-21f, -21f), new Vector2(1481f, 917f));
            PerformTerminalTextInternal(isDlcCampaignEnding ? 0f : percent, tempBasePosition, deltaTime);
            return;
        }

        // With no fade running, the terminal is drawn in the dialogue layout at full opacity every
        // frame, before any dialogue logic.
        ScreenUpdateVignetteTerminal(1f);
        SceneRenderer.DrawScaled(Assets.Textures.Terminal.BlackScreen, Color.White, basePosition + new Vector2(-21f, -21f), new Vector2(1481f, 917f));
        PerformTerminalTextInternal(0f, basePosition, deltaTime);
        #endregion

        // Pause before starting the dialogue
        if (pauseDelay > 0f)
        {
            // currentVignetteTime does not advance during this wait, so typing starts after the
            // pause.
            pauseDelay -= deltaTime;
            return;
        }

        currentVignetteTime += deltaTime;

        // canContinueAfterThisFrame moves to the next entry at the end of the frame;
        // wasHandledThisFrame plays the next-line sound for it.
        bool canContinueAfterThisFrame = false;
        bool wasHandledThisFrame = false;
        List<DialogueEntry> guidedPartToShow = (conversation == 0 ? vignetteInfo.Guided0 : vignetteInfo.Guided1);
        // The current entry's character selects the branch below: Ember2 lines are typed out, and
        // any other entry is shown as a list of choices.
        VignetteCharacter character = guidedPartToShow[conversationIndex].Character;

        Func<List<LocString>, LocString> getCurrentPart = (parts) => parts[Math.Min(choiceIndex, parts.Count - 1)];
        // Draws an entry's lines as stacked options. If isLiveChoice is true, they are live
        // choices for the mouse and number keys. If false, the list is redrawn after a pick, and
        // the unpicked options fade out over 0.1 s.
        Action<List<LocString>, bool> drawChoices = (parts, isLiveChoice) =>
        {
            // Runs once per drawChoices call, which is once per frame while options are shown.
            currentVignetteChoiceTime = Utility.Clamp01(currentVignetteChoiceTime - deltaTime * 10f);
            // Options stack upward: each box's bottom edge sits at listLabelPosition.Y, which then
            // moves up by the box height plus 10. For example, text 40 px tall gives a 76 px box,
            // and the next box starts 86 px higher.
            Vector2 listLabelPosition = basePosition + new Vector2(621f, 449f);
            for (int i = 0; i < parts.Count; i++)
            {
                string choiceText = Vignette.AttemptToRemoveVignetteEscapeCharacters(parts[i]);
                float measuredTextHeightOnly = SceneRenderer.MeasureText(choiceText, Vector2.Zero, Assets.Fonts.TerminalChoice, TextAlignment.Center, 1f, 0.6f, 560f, float.MaxValue).Height;
                float extendedHeight = measuredTextHeightOnly + 36f;
                Bounds2 bounds = Bounds2.WithSize(listLabelPosition.X, listLabelPosition.Y - extendedHeight, 772f, extendedHeight);

                // Live options and the picked one are opaque; the others use the decaying choice
                // opacity.
                float alpha = (isLiveChoice || i == choiceIndex) ? 1f : currentVignetteChoiceTime;
                SceneRenderer.DrawQuad(Color.FromHex(0xFFAE00).WithAlpha(alpha), bounds);

                bool hoveringMouse = isLiveChoice && bounds.Contains(Input.MousePosition());
                if (hoveringMouse)
                {
                    SceneRenderer.DrawTextureInBounds(Assets.Textures.Terminal.ChoiceHoverOutline, Color.White, bounds);
                }

                SceneRenderer.DrawText(choiceText, bounds.Center + new Vector2(7f, measuredTextHeightOnly / 2f - 32f), Assets.Fonts.TerminalChoice, Color.Black.WithAlpha(alpha), TextAlignment.Center, 1f, 0.6f, 560f, float.MaxValue, 0, default(Color), int.MaxValue, null, 0f, default(Color), false, true);

                if (!isLiveChoice && i == choiceIndex)
                {
                    // The markers beside the picked option are placed from its box centre,
                    // relative to basePosition.
                    float markerY = bounds.Center.Y - basePosition.Y - 3f;
                    SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.ChoiceMarker, Color.Black, basePosition + new Vector2(688f, markerY));
                    SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.ChoiceMarker, Color.Black, basePosition + new Vector2(1330f, markerY));
                }

                // Options answer to a click or to the number keys: option 0 is key 1, option 1 is
                // key 2, and so on. Only live lists take input.
                if ((hoveringMouse && Input.IsButtonPressed(InputButton.Left)) || (isLiveChoice && Input.IsKeyPressed((SDL.SDL_Keycode)((int)SDL.SDL_Keycode.SDLK_1 + i))))
                {
                    GameLogic.Current.Stats.RecordVignetteChoice(vignette, conversation, conversationIndex, i);

                    // The pick holds the display, moves past the choice entry at the end of the
                    // frame and restarts line timing.
                    choiceIndex = i;
                    stillDisplayVignetteChoice = true;
                    canContinueAfterThisFrame = true;
                    currentVignetteChoiceTime = 1f;
                    SoundPlayer.Play(Assets.Sounds.TerminalChoiceSelect, 1f);
                    currentVignetteTime = 0f;
                }

                listLabelPosition.Y -= bounds.Height + 10f;
            }

            if (isLiveChoice)
            {
                SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.ChoiceMarker, Color.FromHex(0xFFAE00), basePosition + new Vector2(688f, 459f));
                SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.ChoiceMarker, Color.FromHex(0xFFAE00), basePosition + new Vector2(1330f, 459f));
            }

            SceneRenderer.Draw(Assets.Textures.Terminal.CaptionSpeaker, basePosition + new Vector2(619f, 2f));
        };

        #region Vignette Text
        string fullText = string.Empty;
        int displayedTextIndex = 0;
        // Any of these counts as an advance press; it is read once and shared by the branches
        // below.
        bool advancePressed = Input.IsButtonPressed(InputButton.Left) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_SPACE) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_TAB) || Input.IsConfirmPressed();
        if (stillDisplayVignetteChoice)
        {
            // After a pick, conversationIndex points past the choice entry, so index - 2 is the
            // line that prompted the choice and index - 1 is the choice list. An advance press
            // clears the hold without moving conversationIndex, and the next frame shows the entry
            // after the choice.
            fullText = Vignette.AttemptToRemoveVignetteEscapeCharacters(getCurrentPart(guidedPartToShow[conversationIndex - 2].Lines)).Trim();
            displayedTextIndex = fullText.Length;
            drawChoices(guidedPartToShow[conversationIndex - 1].Lines, false);
            Vector2 position = basePosition + new Vector2(1007f, 44f + (float)Math.Abs(Math.Cos(accumulatedDeltaTime / terminalEffectQuickness * 2f * (float)Math.PI)) * 10f);
            SceneRenderer.DrawTextureColored(Assets.Textures.Common.CaretBlack, Color.Black, position);
            if (advancePressed)
            {
                stillDisplayVignetteChoice = false;
                wasHandledThisFrame = true;
                currentVignetteTime = 0f;
            }
        }
        else if (character == VignetteCharacter.Ember2)
        {
            // The clip starts on the first frame of the line and is not restarted.
            Maybe<Sound> maybeVoiceLineSoundForNow = GetVoiceLine();
            if (maybeVoiceLineSoundForNow.HasValue() && !hasPlayedRelevantSoundForThisLineYet)
            {
                vignetteVoicelineSound = SoundPlayer.Play(maybeVoiceLineSoundForNow.GetValue(), 1f);
                hasPlayedRelevantSoundForThisLineYet = true;
            }

            fullText = Vignette.AttemptToRemoveVignetteEscapeCharacters(getCurrentPart(guidedPartToShow[conversationIndex].Lines)).Trim();
            // Characters revealed so far: at 0.05 s per character, 0.5 s into a line shows 10
            // characters.
            displayedTextIndex = Math.Min(fullText.Length, (int)(currentVignetteTime / TextTiming.SecondsPerCharacter));

            // The caret appears once all but the last two characters are shown.
            if (displayedTextIndex >= fullText.Length - 2)
            {
                Vector2 position = basePosition + new Vector2(1007f, 44f + (float)Math.Abs(Math.Cos(accumulatedDeltaTime / terminalEffectQuickness * 2f * (float)Math.PI)) * 10f);
                SceneRenderer.DrawTextureColored(Assets.Textures.Common.CaretBlack, Color.Black, position);
            }

            if (advancePressed)
            {
                // A press after the line is fully shown plus 0.25 s moves on and stops the clip.
                // An earlier press only jumps the timer to that point, which shows the whole line,
                // so the next press moves on.
                if (currentVignetteTime > ((fullText.Length * TextTiming.SecondsPerCharacter) + 0.25f))
                {
                    FreeSound();
                    canContinueAfterThisFrame = true;
                    wasHandledThisFrame = true;
                }
                else
                {
                    currentVignetteTime = ((fullText.Length * TextTiming.SecondsPerCharacter) + 0.25f);
                }
            }
        }
        else
        {
            // A choice entry shows the preceding entry's line in full above its live options.
            fullText = Vignette.AttemptToRemoveVignetteEscapeCharacters(getCurrentPart(guidedPartToShow[conversationIndex - 1].Lines)).Trim();
            displayedTextIndex = fullText.Length;
            drawChoices(guidedPartToShow[conversationIndex].Lines, true);
        }

        // Measuring first and shifting by the difference puts the text block's vertical centre on
        // the anchor, so extra wrapped lines grow up and down evenly. For example, a centre
        // measured 22 px below the anchor moves the text 22 px up.
        Vector2 textPosition = basePosition + new Vector2(750f, 598f);
        Bounds2 measuredBounds = SceneRenderer.MeasureText(fullText, textPosition, Assets.Fonts.TerminalDialogue, TextAlignment.Left, 1.25f, 0.6f, 560f, float.MaxValue);
        float topOffsetToAccountForExtraLinesAbove = (textPosition.Y - measuredBounds.Center.Y);
        textPosition.Y += topOffsetToAccountForExtraLinesAbove;

        // displayedTextIndex limits how many characters are drawn, which gives the typewriter
        // effect.
        SceneRenderer.DrawText(fullText, textPosition, Assets.Fonts.TerminalDialogue, Color.Black, TextAlignment.Left, 1.25f, 0.6f, 560f, float.MaxValue, 0, default(Color), displayedTextIndex, null, 0f, default(Color), false, true);
        #endregion

        // Escape handling - cancels whole vignette and ends back at main menu
        if (allowSkip && Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_ESCAPE))
        {
            // Clearing onClose makes the fade-out return to the main menu without running the
            // close action. Escape wins over an advance made in the same frame.
            onClose = EmptyHolder.None;
            FreeSound();
            fadingOutToNextScreen = 0f;
        }
        else if (canContinueAfterThisFrame)
        {
            // Finishing the last entry records completion and starts the fade-out;
            // wasHandledThisFrame is cleared so no next-line sound plays.
            if (conversationIndex == guidedPartToShow.Count - 1)
            {
                GameLogic.Current.SaveFile.SetVignetteFinished(vignette, conversation);
                FreeSound();
                wasHandledThisFrame = false;
                fadingOutToNextScreen = 0f;
            }
            else
            {
                // The entry being entered decides any special action. Crash blacks the screen for
                // 5 s with a crash sound and a quick music fade. Takeover hands every later frame
                // to TakeoverUpdate. Both add a 0.3 s pause before the text starts.
                conversationIndex += 1;
                currentVignetteTime = 0f;
                hasPlayedRelevantSoundForThisLineYet = false;
                switch (guidedPartToShow[conversationIndex].Action)
                {
                    case CutsceneAction.Crash:
                        crashDelay = 5f;
                        pauseDelay = 0.3f;
                        SoundPlayer.Play(Assets.Sounds.TerminalCrash, 1f);
                        GameLogic.Current.Music.FadeOut(0.1f);
                        break;
                    case CutsceneAction.Takeover:
                        takeover = true;
                        pauseDelay = 0.3f;
                        break;
                    default:
                        break;
                }
            }
        }

        // The next-line sound follows the entry that is now current, with a distinct sound for
        // player entries. A pick sets no handled flag because it already played the choice sound,
        // and Crash entries play no sound here.
        if (wasHandledThisFrame && guidedPartToShow[conversationIndex].Action != CutsceneAction.Crash)
        {
            if (guidedPartToShow[conversationIndex].Character == VignetteCharacter.Player)
            {
                SoundPlayer.Play(Assets.Sounds.TerminalNextLinePlayer, 1f);
            }
            else
            {
                SoundPlayer.Play(Assets.Sounds.TerminalNextLine, 1f);
            }
        }
    }

    /// <summary>
    /// Stops the current voice clip and clears the handle, so further calls do nothing.
    /// </summary>
    private void FreeSound()
    {
        if (vignetteVoicelineSound.HasValue())
        {
            ResourceManager.StopSound(vignetteVoicelineSound.GetValue());
            vignetteVoicelineSound = EmptyHolder.None;
        }
    }

    /// <summary>
    /// Draws a red full-screen terminal at fixed coordinates and runs the rest of the conversation
    /// as plain typed lines, using only each entry's first line, with no choices or fades. The last
    /// advance records completion, returns to the main menu and queues EndScreen. Escape returns to
    /// the main menu at once, and onClose is not run.
    /// </summary>
    private void TakeoverUpdate(float deltaTime)
    {
        SceneRenderer.DrawQuad(Color.White, Input.ScreenBounds());
        SceneRenderer.DrawTextureInBounds(Assets.Textures.Terminal.CrashBackground, Color.White, Bounds2.WithSize(0f, 0f, 1485f, Input.ScreenHeight));

        UpdateFlicker(deltaTime);

        Vector2 tempBasePosition = new Vector2(-562f, 238f);

        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.RedScanlineSlow, Color.White.WithAlpha(0.4f + 0.1f * (float)Math.Cos(totalWaveTime)), tempBasePosition + new Vector2(664f, -16f));
        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.RedScanlineToggle, Color.White, tempBasePosition + new Vector2(664f, -16f));
        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.RedScanlineStandard, Color.White, tempBasePosition + new Vector2(664f + standardScanlineShift, -16f));
        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.RedScanline, Color.White, tempBasePosition + new Vector2(664f + scanlineShift, -16f));
        SceneRenderer.DrawTextureColored(Assets.Textures.Terminal.RedOscilloscope, Color.White, tempBasePosition + new Vector2(863f, 223f));
        SceneRenderer.DrawTextureRegion(Assets.Textures.Terminal.RedOscilloscope, Color.White, tempBasePosition + new Vector2(863f, 1457f), Assets.Textures.Terminal.RedOscilloscope.Size, Bounds2.WithSize(0f, 0f, 1f, 1f), BlendMode.Normal, SamplerState.Wrap);

        // The backdrop is drawn before the pause check, so it shows during the 0.3 s wait.
        if (pauseDelay > 0f)
        {
            pauseDelay -= deltaTime;
            return;
        }

        // Voice clips follow the same rule as in Update: each is started once per entry.
        Maybe<Sound> maybeVoiceLineSoundForNow = GetVoiceLine();
        if (maybeVoiceLineSoundForNow.HasValue() && !hasPlayedRelevantSoundForThisLineYet)
        {
            vignetteVoicelineSound = SoundPlayer.Play(maybeVoiceLineSoundForNow.GetValue(), 1f);
            hasPlayedRelevantSoundForThisLineYet = true;
        }

        currentVignetteTime += deltaTime;

        List<DialogueEntry> guidedPartToShow = (conversation == 0 ? vignetteInfo.Guided0 : vignetteInfo.Guided1);
        string fullTextForCurrentPart = Vignette.AttemptToRemoveVignetteEscapeCharacters(guidedPartToShow[conversationIndex].Lines[0]).Trim();
        int displayedTextIndex = Math.Min(fullTextForCurrentPart.Length, (int)(currentVignetteTime / TextTiming.SecondsPerCharacter));

        if (displayedTextIndex >= fullTextForCurrentPart.Length - 2)
        {
            // The caret shows within two characters of the end and bounces 20 px on the same 1.5 s
            // cycle.
            Vector2 position = new Vector2(2596f, 262f + (float)Math.Abs(Math.Cos(accumulatedDeltaTime / terminalEffectQuickness * 2f * (float)Math.PI)) * 20f);
            SceneRenderer.Draw(Assets.Textures.Terminal.CaretWhite, position);
        }

        // The same centring as in Update, with a 1500 px wrap width.
        Vector2 textPosition = new Vector2(1884f, 1506f);
        Bounds2 measuredBounds = SceneRenderer.MeasureText(fullTextForCurrentPart, textPosition, Assets.Fonts.TerminalDialogueRed, TextAlignment.Left, 1.25f, 0.6f, 1500f, float.MaxValue);
        float verticalCorrection = textPosition.Y - measuredBounds.Center.Y;
        textPosition.Y = textPosition.Y + verticalCorrection;
        SceneRenderer.DrawText(fullTextForCurrentPart, textPosition, Assets.Fonts.TerminalDialogueRed, Color.Black, TextAlignment.Left, 1.25f, 0.6f, 1500f, float.MaxValue, 0, default(Color), displayedTextIndex, null, 0f, default(Color), false, true);

        bool advancePressed = Input.IsButtonPressed(InputButton.Left) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_SPACE) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_TAB) || Input.IsConfirmPressed();
        if (advancePressed)
        {
            // The same 0.25 s rule as in Update: an early press reveals the whole line, and a
            // later one advances.
            if (currentVignetteTime > ((fullTextForCurrentPart.Length * TextTiming.SecondsPerCharacter) + 0.25f))
            {
                FreeSound();
                if (conversationIndex == (guidedPartToShow.Count - 1))
                {
                    GameLogic.Current.SaveFile.SetVignetteFinished(vignette, conversation);

                    GameLogic.Current.GoToMainMenu();
                    GameLogic.Current.EnqueueScreen(new EndScreen());
                    return;
                }
                else
                {
                    SoundPlayer.Play(Assets.Sounds.TerminalNextLine, 1f);
                    conversationIndex++;
                    currentVignetteTime = 0f;
                    hasPlayedRelevantSoundForThisLineYet = false;
                }
            }
            else
            {
                currentVignetteTime = fullTextForCurrentPart.Length * TextTiming.SecondsPerCharacter + 0.25f;
            }
        }
        else if (allowSkip && Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_ESCAPE))
        {
            FreeSound();
            GameLogic.Current.GoToMainMenu();
        }
    }

    /// <summary>
    /// Clips are numbered by counting every line of every non-player entry in Guided0, in order.
    /// Example: entries Ember2 (2 lines), Player (3 lines), Ember2 (1 line) give the third entry
    /// clip 2. Returns None for player entries, in conversation 1, or when no clip set exists. The
    /// array must hold a clip for every counted line up to the current one.
    /// </summary>
    private Maybe<Sound> GetVoiceLine()
    {
        if (!voiceLines.HasValue() || conversation != 0)
        {
            return EmptyHolder.None;
        }

        int voiceIndex = 0;
        // Walks the entries in order, skipping player entries, until it reaches the current entry
        // and its variant line.
        for (int i = 0; i < vignetteInfo.Guided0.Count; i++)
        {
            if (vignetteInfo.Guided0[i].Character != VignetteCharacter.Player)
            {
                for (int j = 0; j < vignetteInfo.Guided0[i].Lines.Count; j++)
                {
                    // Uses the same capped choice index as getCurrentPart, so the clip matches the
                    // line shown.
                    if (i == conversationIndex && j == Math.Min(choiceIndex, vignetteInfo.Guided0[i].Lines.Count - 1))
                    {
                        return voiceLines.GetValue()[voiceIndex];
                    }

                    voiceIndex++;
                }
            }
        }

        return EmptyHolder.None;
    }
    #endregion
}
