using System.Collections.Generic;
using System.Text;
using SDL2;

/// <summary>
/// Reads SDL's events into the window's input sets once a frame and answers the screens' queries.
/// Positions are in game space: ScreenWidth x ScreenHeight, y up, stretched over the window.
/// </summary>
public static class Input
{
    public static float ScreenWidth = 3840f;
    public static float ScreenHeight = 2160f;

    /// <summary>
    /// The render scopes in effect; disposing a RenderScope pops the last one.
    /// </summary>
    public static readonly List<RenderScope> Scopes = new List<RenderScope>();

    private static WindowState Window => GameLogic.Current.Window;

    /// <summary>
    /// Moves the events SDL has queued into the window's sets. False when the window was closed.
    /// </summary>
    public static bool ReadEvents(WindowState window)
    {
        SDL.SDL_Event e;
        while (SDL.SDL_PollEvent(out e) != 0)
        {
            switch (e.type)
            {
                case SDL.SDL_EventType.SDL_QUIT:
                    return false;
                case SDL.SDL_EventType.SDL_KEYDOWN:
                    if (e.key.repeat == 0)
                    {
                        window.PressedKeys.Add(e.key.keysym.sym);
                    }
                    window.HeldKeys.Add(e.key.keysym.sym);
                    break;
                case SDL.SDL_EventType.SDL_KEYUP:
                    window.HeldKeys.Remove(e.key.keysym.sym);
                    window.ReleasedKeys.Add(e.key.keysym.sym);
                    break;
                case SDL.SDL_EventType.SDL_MOUSEBUTTONDOWN:
                    if (e.button.button == SDL.SDL_BUTTON_LEFT)
                    {
                        window.PressedButtons.Add(InputButton.Left);
                        window.IsClicked = true;
                    }
                    break;
                case SDL.SDL_EventType.SDL_MOUSEBUTTONUP:
                    if (e.button.button == SDL.SDL_BUTTON_LEFT)
                    {
                        window.ReleasedButtons.Add(InputButton.Left);
                    }
                    break;
                case SDL.SDL_EventType.SDL_MOUSEMOTION:
                    window.LastPosition = window.CursorPosition;
                    window.CursorPosition = ToGameSpace(window, e.motion.x, e.motion.y);
                    break;
                case SDL.SDL_EventType.SDL_MOUSEWHEEL:
                    window.WheelDelta += e.wheel.y;
                    break;
                case SDL.SDL_EventType.SDL_TEXTINPUT:
                    window.TypedChars.AddRange(ReadText(e.text));
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Empties the sets that hold one frame's events; held keys stay.
    /// </summary>
    public static void EndFrame(WindowState window)
    {
        window.PressedKeys.Clear();
        window.ReleasedKeys.Clear();
        window.PressedButtons.Clear();
        window.ReleasedButtons.Clear();
        window.TypedChars.Clear();
        window.WheelDelta = 0;
        window.IsClicked = false;
    }

    private static Vector2 ToGameSpace(WindowState window, int x, int y)
    {
        int width;
        int height;
        SDL.SDL_GetWindowSize(window.WindowHandle, out width, out height);
        return new Vector2(x * ScreenWidth / width, (height - y) * ScreenHeight / height);
    }

    private static unsafe string ReadText(SDL.SDL_TextInputEvent text)
    {
        int length = 0;
        while (length < SDL.SDL_TEXTINPUTEVENT_TEXT_SIZE && text.text[length] != 0)
        {
            length++;
        }
        return Encoding.UTF8.GetString(text.text, length);
    }

    public static void PopScope()
    {
        Scopes.Pop();
    }

    public static bool IsKeyPressed(SDL.SDL_Keycode key) => Window.PressedKeys.Contains(key);

    public static bool IsButtonPressed(InputButton button) => Window.PressedButtons.Contains(button);

    public static bool MouseReleased(InputButton button) => Window.ReleasedButtons.Contains(button);

    /// <summary>
    /// The Return key.
    /// </summary>
    public static bool IsConfirmPressed() => IsKeyPressed(SDL.SDL_Keycode.SDLK_RETURN);

    public static Vector2 MousePosition() => Window.CursorPosition;

    /// <summary>
    /// The window's size in game space, which the window always shows whole.
    /// </summary>
    public static Vector2 GetWindowSize() => new Vector2(ScreenWidth, ScreenHeight);

    public static Bounds2 ScreenBounds() => Bounds2.WithSize(0f, 0f, ScreenWidth, ScreenHeight);
}
