/*
 * Draws a pop-up menu panel anchored at a given screen position, with resume, settings and quit
 * buttons, plus a quit-to-main-menu button when that callback is supplied. Each Draw call lays out
 * the panel bounds, then tests the buttons through PauseButton, which both renders a button and
 * reports a hovered left click. The button checks are nested, so at most one button's callback
 * runs per frame; it runs after Dismiss. Escape, or a left click outside the panel, also calls
 * Dismiss.
 */
using System;
using System.Linq;
using SDL2;

public sealed class ContextMenuScreen : IScreen
{
    private readonly Vector2 _position;
    private readonly bool _fromTop;
    [NonSerialized]
    private readonly Action _onResume;
    [NonSerialized]
    private readonly Action _onSettingsPressed;
    [NonSerialized]
    private readonly Action _quitToMap;
    [NonSerialized]
    private readonly Maybe<Action> _quitToMenu;

    public ContextMenuScreen(
        Vector2 position,
        bool fromTop,
        Action onResume,
        Action onSettingsPressed,
        Action quitToMap,
        Maybe<Action> quitToMenu)
    {
        _position = position;
        _fromTop = fromTop;
        _onResume = onResume;
        _onSettingsPressed = onSettingsPressed;
        _quitToMap = quitToMap;
        _quitToMenu = quitToMenu;
    }

    public void SetActive(bool active)
    {
    }

    public void Reset()
    {
    }

    bool IScreen.IsOpaque()
    {
        return false;
    }

    public void Draw(float deltaTime)
    {
        // The panel is 266 tall when the fourth button exists and 209 otherwise, so that button
        // gets its own row.
        var bounds = Bounds2.WithSize(_position.X, _position.Y, 246f, _quitToMenu.HasValue() ? 266 : 209);
        // When not opened from the top, the panel is moved up by its full height so that its
        // bottom edge sits at the anchor; otherwise it sits 56 below the anchor.
        if (!_fromTop)
        {
            bounds = bounds.Translated(new Vector2(0f, -bounds.Height));
        }
        else
        {
            bounds = bounds.Translated(new Vector2(0, 56f));
        }

        SceneRenderer.DrawTextureInBounds(
            Assets.Textures.Pause.Background,
            Color.White,
            bounds);

        SceneRenderer.Draw(Assets.Textures.Pause.Title, bounds.Min + new Vector2(95f, 123f));

        // The resume button's offset depends on the row count: 203 with four buttons and 146 with
        // three. The other offsets are 69 for settings, 11 for quit and 145 for quit-to-main-menu.
        if (PauseButton(LocalizationFactory.Make("pauseWindow", string.Empty).GetText().ToUpper(), bounds.Min + new Vector2(13f, _quitToMenu.HasValue() ? 203 : 146)))
        {
            Dismiss();
            _onResume();
        }
        else
        {
            if (PauseButton(LocalizationFactory.Make("settings", string.Empty).GetText().ToUpper(), bounds.Min + new Vector2(13f, 69f)))
            {
                Dismiss();
                _onSettingsPressed();
            }
            else
            {
                if (PauseButton(LocalizationFactory.Make("quit", string.Empty).GetText().ToUpper(), bounds.Min + new Vector2(13f, 11f)))
                {
                    Dismiss();
                    _quitToMap();
                }
                else
                {
                    if (_quitToMenu.HasValue() && PauseButton(LocalizationFactory.Make("quitToMainMenu", string.Empty).GetText().ToUpper(), bounds.Min + new Vector2(13f, 145f)))
                    {
                        Dismiss();
                        _quitToMenu.GetValue().Invoke();
                    }
                }
            }
        }
        // Because && binds tighter than ||, Escape dismisses wherever the mouse is, but a left
        // click dismisses only when it falls outside the panel.
        if (!bounds.Contains(Input.MousePosition()) && Input.IsButtonPressed(InputButton.Left) || Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_ESCAPE))
        {
            Dismiss();
        }
    }

    private static void Dismiss()
    {
        GameLogic.Current.DisplayPauseMenu();
    }

    /// <summary>
    /// Renders one button with a hover texture and text colour. It returns true only when the mouse
    /// is over the button's texture-sized bounds and the left button is pressed.
    /// </summary>
    private bool PauseButton(string buttonName, Vector2 buttonPosition)
    {
        var bounds = Bounds2.WithSize(buttonPosition, Assets.Textures.Pause.Button.Size);

        var hovering = bounds.Contains(Input.MousePosition());

        SceneRenderer.Draw(hovering ? Assets.Textures.Pause.ButtonHover : Assets.Textures.Pause.Button, buttonPosition);

        SceneRenderer.DrawText(
            buttonName, 
            bounds.Center + new Vector2(0f, -13f), 
            Assets.Fonts.Default,
            hovering ? Color.FromHex(0x8F91A5) : Color.FromHex(0x6D717E),
            TextAlignment.Center,
            1f,
            0.6f,
            float.MaxValue,
            float.MaxValue,
            0,
            default(Color),
            int.MaxValue,
            TextTiming.DefaultTransform,
            0f,
            default(Color),
            false,
            true);

        return hovering && Input.IsButtonPressed(InputButton.Left);
    }

}
