/*
 * Shows a terminal's conversation menu as a screen. Each Update draws the campaign's selection
 * menu at the stored position first, so the menu is still drawn on the frame Escape is pressed,
 * and then Escape changes the screen with the Out and In transitions.
 */
using SDL2;

/// <summary>
/// A terminal's conversation selection menu. Escape leaves it.
/// </summary>
public sealed class TerminalMenuScreen : IScreen
{
    private readonly CampaignItem campaign;
    private readonly Vector2 position;

    public TerminalMenuScreen(CampaignItem campaign, Vector2 position)
    {
        this.campaign = campaign;
        this.position = position;
    }

    public void Update(float deltaTime)
    {
        Ember2CutsceneScreen.DrawSelectionMenu(this.campaign, this.position, deltaTime, true);
        if (Input.IsKeyPressed(SDL.SDL_Keycode.SDLK_ESCAPE))
        {
            GameLogic.Current.ChangeScreen(Transitions.Out, Transitions.In);
        }
    }
}
