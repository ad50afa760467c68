/*
 * Plays a campaign's vignette as an overlay screen: dialogue segments drawn over a backdrop with
 * random glitch flashes, a portrait, a fade overlay, and typed-out text with one voice clip per
 * speaking segment. Enter must run first; it starts the music and sets the starting fade from the
 * first segment. Update draws each frame and handles input: a press first completes the current
 * page, then moves to the next segment and applies that segment's fade action. Finishing the last
 * segment records campaign progress and changes the screen.
 */
using System;

using SDL2;

public sealed class VignetteScreen : IScreen
{
    private readonly string campaignName;
    private readonly Vignette vignette;
    private readonly Texture portrait;
    private readonly Sound[] sounds;
    private int pageIndex;
    private float glitchTimer;
    private float glitchDuration;
    private bool faded;
    private float fade;
    private float fadeDelay;
    private float age;
    private bool soundPlayed;
    private float arrowBobTimer;
    private Maybe<SoundHandle> voiceHandle = EmptyHolder.None;

    static readonly float inputLockout = 0.25f;
    static readonly float arrowBobPeriod = 1.5f;

    /// <summary>
    /// Picks the portrait and voice set by exact match on the campaign name. A name with no match
    /// leaves both unassigned.
    /// </summary>
    public VignetteScreen(string campaignName)
    {
        this.campaignName = campaignName;

        this.vignette = CampaignLookup.Find(campaignName).GetValue().Vignette;
        if (campaignName == StringLookup.Get(-1969055312))
        {
            this.portrait = Assets.Textures.Vignette.Portrait1;
            this.sounds = Assets.Sounds.VignetteVoices.Voices01;
        }
        else if (campaignName == StringLookup.Get(-1969058707))
        {
            this.portrait = Assets.Textures.Vignette.Portrait1;
            this.sounds = Assets.Sounds.VignetteVoices.Voices02;
        }
        else if (campaignName == StringLookup.Get(-1969029571))
        {
            this.portrait = Assets.Textures.Vignette.Portrait2;
            this.sounds = Assets.Sounds.VignetteVoices.Voices03;
        }
        else if (campaignName == StringLookup.Get(-1969055415))
        {
            this.portrait = Assets.Textures.Vignette.Portrait6;
            this.sounds = Assets.Sounds.VignetteVoices.Voices07;
        }
        else if (campaignName == StringLookup.Get(-1969056749))
        {
            this.portrait = Assets.Textures.Vignette.Portrait7;
            this.sounds = Assets.Sounds.VignetteVoices.Voices08;
        }
        else if (campaignName == StringLookup.Get(-1969057291))
        {
            this.portrait = Assets.Textures.Vignette.Portrait6;
            this.sounds = Assets.Sounds.VignetteVoices.Voices09;
        }
        else if (campaignName == StringLookup.Get(-1969060104))
        {
            this.portrait = Assets.Textures.Vignette.Portrait6;
            this.sounds = Assets.Sounds.VignetteVoices.Voices10;
        }
        else if (campaignName == StringLookup.Get(-1969061193))
        {
            this.portrait = Assets.Textures.Vignette.Portrait6;
            this.sounds = Assets.Sounds.VignetteVoices.Voices11;
        }
        else if (campaignName == StringLookup.Get(-1969057080))
        {
            this.portrait = Assets.Textures.Vignette.Portrait3;
            this.sounds = Assets.Sounds.VignetteVoices.Voices04;
        }
        else if (campaignName == StringLookup.Get(-1969059515))
        {
            this.portrait = Assets.Textures.Vignette.Portrait4;
            this.sounds = Assets.Sounds.VignetteVoices.Voices05;
        }
        else if (campaignName == StringLookup.Get(-1969061524))
        {
            this.portrait = Assets.Textures.Vignette.Portrait5;
            this.sounds = Assets.Sounds.VignetteVoices.Voices06;
        }
    }

    public void Enter(bool fromGuidance)
    {
        if (fromGuidance)
        {
            GameLogic.Current.guidanceSystem.ReportCampaignGuidanceSeen(this.campaignName);
        }

        GameLogic.Current.Music.Play(CampaignLookup.Find(this.campaignName).GetValue().Music);

        // If the first segment's action is FadeIn, faded is false, so fade starts at 1, the
        // overlay's full alpha, which Update then keeps as its target. That case also plays a
        // click and waits 0.85 s. Otherwise faded is true and fade starts at 0.
        bool fadeIn = this.vignette.segments[0].Action == CutsceneAction.FadeIn;
        this.faded = !fadeIn;
        this.fade = this.faded ? 0.0f : 1.0f;
        if (!this.faded)
        {
            SoundPlayer.Play(Assets.Sounds.Click, 1.0f);
            this.fadeDelay = 0.85f;
        }
    }

    public void Exit()
    {
    }

    bool IScreen.IsOverlay() => true;

    /// <summary>
    /// Voice clips are counted only over segments with a non-Empty character, so a page's clip is
    /// its position among those segments. For example, with segments [Empty, A, Empty, B], page 3
    /// uses sounds[1]. Pages with an Empty character get no sound.
    /// </summary>
    Maybe<Sound> GetCurrentVignetteSound()
    {
        int index = 0;
        for (int i = 0; i < this.vignette.segments.Count; i++)
        {
            if (this.vignette.segments[i].Character != VignetteCharacter.Empty)
            {
                if (i == this.pageIndex)
                {
                    return this.sounds[index];
                }

                index++;
            }
        }

        return EmptyHolder.None;
    }

    public void Update(float dt)
    {
        // When the countdown runs out, schedules the next glitch 0.1 to 5 s ahead, lasting 0.03 to
        // 0.15 s and never more than half that wait. The glitch texture shows while the remaining
        // time is below the duration.
        if (this.glitchTimer <= 0.0f)
        {
            this.glitchTimer = GameConstants.Random.Range(0.1f, 5.0f);
            this.glitchDuration = Math.Min(GameConstants.Random.Range(0.03f, 0.15f), this.glitchTimer / 2.0f);
        }

        this.glitchTimer -= dt;

        // Offsets the backdrop by half the difference between the window and screen heights. The
        // portrait below is offset by a quarter of that difference, with the opposite sign.
        Vector2 bgBackdropPos = new Vector2(0.0f, (Input.GetWindowSize().Y - Input.ScreenHeight) / 2.0f).RoundedToEven();

        SceneRenderer.Draw(Assets.Textures.Vignette.Background, bgBackdropPos);

        if (this.glitchTimer < this.glitchDuration)
        {
            SceneRenderer.Draw(Assets.Textures.Vignette.Glitch, bgBackdropPos + Assets.Textures.Vignette.Glitch.Offset);
        }

        SceneRenderer.Draw(this.portrait, this.portrait.Offset + new Vector2(0.0f, (Input.ScreenHeight - Input.GetWindowSize().Y) / 4.0f));

        float targetfade = this.faded ? 0.0f : 1.0f;
        if (this.fade != targetfade)
        {
            // Moves fade toward its target of 0 or 1 at 2 per second, clamped to 0..1, so a full
            // change takes 0.5 s. For example, at dt 0.1, going from 0.3 toward 1 gives 0.5.
            this.fade = Utility.Clamp01(this.fade + dt * 2.0f * Math.Sign(targetfade - this.fade));
        }

        SceneRenderer.DrawTextureColored(Assets.Textures.Vignette.FadeOverlay, Color.White.WithAlpha(this.fade), bgBackdropPos);

        // While fadeDelay is positive, only the backdrop, portrait and overlay are drawn. Text,
        // voice and input wait, so presses during that time are ignored.
        if (this.fadeDelay > 0.0f)
        {
            this.fadeDelay -= dt;
            return;
        }

        // Nothing further is drawn or handled until the game state reports it is ready.
        if (GameLogic.Current.GetState().IsReady())
        {
            Vector2 portraitPos = new Vector2((Input.ScreenWidth / 2.0f) - (Assets.Textures.Vignette.PortraitFrame.GetWidth() / 2.0f), (Input.ScreenHeight - Input.GetWindowSize().Y) / 2.0f + 65.0f);
            SceneRenderer.DrawTextureColored(Assets.Textures.Vignette.PortraitFrame, Color.White.WithAlpha(0.8f), portraitPos);

            Maybe<Sound> sound = this.GetCurrentVignetteSound();
            // soundPlayed makes the clip start once per page; it is reset when the page advances.
            if (sound.HasValue() && !this.soundPlayed)
            {
                this.voiceHandle = SoundPlayer.Play(sound.GetValue(), 1.0f);
                this.soundPlayed = true;
            }

            this.age += dt;

            var segment = this.vignette.segments[this.pageIndex];
            VignetteCharacter character = segment.Character;
            // Only the segment's first line is shown. totalTime is how long typing that text
            // takes, and visibleLength grows with age, so 40 characters need 40 ×
            // SecondsPerCharacter.
            string text = segment.Lines[0].ToString().Trim();
            float totalTime = text.Length * TextTiming.SecondsPerCharacter;
            int visibleLength = Math.Min(text.Length, (int)(this.age / TextTiming.SecondsPerCharacter));
            if (character == VignetteCharacter.Empty)
            {
                text = Utility.FixCase(text);
            }

            Vector2 pos = portraitPos + new Vector2(668.0f, 127.0f);
            SceneRenderer.DrawTypedText(text, pos, Assets.Fonts.Dialogue, Color.White, TextAlignment.Left, 1.0f, 0.6f, 1550.0f, float.MaxValue, 0, default(Color), visibleLength);

            // Every character except VignetteCharacter.Moss gets a nameplate. The plate is 350
            // wide for VignetteCharacter.Isadora and 300 for others.
            if (character != VignetteCharacter.Moss)
            {
                float nameplateWidth = character == VignetteCharacter.Isadora ? 350.0f : 300.0f;
                Bounds2 nameplateRect = Bounds2.WithSize(portraitPos + new Vector2(415.0f, 214.0f + 1.0f), new Vector2(nameplateWidth, Assets.Textures.Vignette.NameTag.Height()));
                SceneRenderer.DrawTextureInBounds(Assets.Textures.Vignette.NameTagEmpty, Color.White.WithAlpha(0.8f), nameplateRect);
                SceneRenderer.DrawTextureInBounds(Assets.Textures.Vignette.NameTag, Color.White, nameplateRect);

                string name = TextHelper.FormatName(character.ToString());
                Vector2 namePos = nameplateRect.Center + new Vector2(0.0f, -16.0f);
                SceneRenderer.DrawText(name, namePos, Assets.Fonts.Nameplate, Color.FromHex(0xFFAE00), TextAlignment.Center, 1.0f, 0.6f, float.MaxValue, float.MaxValue, 0, default(Color), int.MaxValue, null, 0.0f, default(Color), false, true);
            }

            // Once the text is fully typed, a bobbing arrow appears. The timer wraps every 1.5 s,
            // and the absolute cosine gives a 0..10 px bounce that repeats twice per period.
            if (this.age >= totalTime)
            {
                this.arrowBobTimer += dt;
                while (this.arrowBobTimer >= arrowBobPeriod)
                {
                    this.arrowBobTimer -= arrowBobPeriod;
                }

                Vector2 indicatorPos = portraitPos + new Vector2(2321.0f, 34.0f + ((float)Math.Abs(Math.Cos(this.arrowBobTimer / arrowBobPeriod * 2f * (float)Math.PI)) * 10.0f));
                SceneRenderer.Draw(Assets.Textures.Vignette.ArrowIndicator, indicatorPos);
            }

            // Escape leaves at once and stops the voice, without recording campaign progress.
            if (Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_ESCAPE))
            {
                this.StopVoice();
                GameLogic.Current.ChangeScreen(Transitions.Out, Transitions.In);
                return;
            }

            if (Input.MouseReleased(InputButton.Left) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_SPACE) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_TAB) || Input.IsConfirmPressed())
            {
                // Setting age to totalTime plus the lockout means the next frame's press, after
                // age grows by dt, advances right away. The 0.25 s lockout only ignores presses
                // when the text finishes typing on its own.
                if (this.age < totalTime)
                {
                    // finish the current page on first input
                    this.age = totalTime + inputLockout;
                }
                else if (this.age > totalTime + inputLockout)
                {
                    this.StopVoice();
                    // On the last page, records progress 0 for the campaign. Two specific
                    // campaigns also open StartCampaignDropExaWindow, with index 0 or 1, before
                    // the screen change.
                    if (this.pageIndex == this.vignette.segments.Count - 1)
                    {
                        GameLogic.Current.savingSystem.ReportCampaignProgress(this.campaignName, 0);

                        if (this.campaignName == StringLookup.Get(-1969055312) || this.campaignName == StringLookup.Get(-1969058707))
                        {
                            GameLogic.Current.OpenWindow<DesktopScreen>(new StartCampaignDropExaWindow(this.campaignName == StringLookup.Get(-1969055312) ? 0 : 1));
                            GameLogic.Current.ChangeScreen(Transitions.Out, Transitions.In);
                        }
                        else
                        {
                            GameLogic.Current.ChangeScreen(Transitions.Out, Transitions.In);
                        }
                    }
                    else
                    {
                        // Advancing resets the typing and voice state. A FadeOut segment plays a
                        // leaving sound, targets fade 0 and waits 1.8 s. A FadeIn segment plays an
                        // arriving sound, targets 1 and waits 1 s. Other actions change nothing.
                        this.pageIndex++;
                        this.age = 0.0f;
                        this.soundPlayed = false;
                        switch (this.vignette.segments[this.pageIndex].Action)
                        {
                            case CutsceneAction.FadeOut:
                                {
                                    SoundPlayer.Play(Assets.Sounds.Leaving, 1.0f);
                                    this.faded = true;
                                    this.fadeDelay = 1.8f;
                                    break;
                                }

                            case CutsceneAction.FadeIn:
                                {
                                    SoundPlayer.Play(Assets.Sounds.Arriving, 1.0f);
                                    this.faded = false;
                                    this.fadeDelay = 1.0f;
                                    break;
                                }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops and forgets the current clip if one was started, so calling it again does nothing.
    /// </summary>
    void StopVoice()
    {
        if (this.voiceHandle.HasValue())
        {
            ResourceManager.StopSound(this.voiceHandle.GetValue());
            this.voiceHandle = EmptyHolder.None;
        }
    }
}
