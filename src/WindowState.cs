/*
 * Holds the state of one SDL window with a GL context: its position, scale, drag and wheel data,
 * and sets of pressed, held and released keys and buttons plus typed characters. Presenting and
 * clearing are handed to Renderer. Visibility, fullscreen, focus and display-size queries call SDL
 * directly with the window handle.
 */
using System;
using System.Collections.Generic;

using SDL2;

public sealed class WindowState : IRenderTarget
{
    public readonly IntPtr WindowHandle;
    public readonly IntPtr GlContext;
    private Vector2 position;
    public bool IsClicked;
    public Vector2 LastPosition;
    public Vector2 DragStart;
    public int WheelDelta;
    public Vector2 Origin;
    public bool IsVisible;
    public bool IsInitialized;
    public float Scale = 1f;
    /// <summary>
    /// Starts at (-1, -1), outside the window, until a real cursor position is stored.
    /// </summary>
    public Vector2 CursorPosition = new Vector2(-1f, -1f);
    public HashSet<SDL.SDL_Keycode> PressedKeys = new HashSet<SDL.SDL_Keycode>();
    public HashSet<SDL.SDL_Keycode> HeldKeys = new HashSet<SDL.SDL_Keycode>();
    public HashSet<SDL.SDL_Keycode> ReleasedKeys = new HashSet<SDL.SDL_Keycode>();
    public HashSet<InputButton> PressedButtons = new HashSet<InputButton>();
    public HashSet<InputButton> ReleasedButtons = new HashSet<InputButton>();
    public Time LastTime = Time.MinValue;
    public List<char> TypedChars = new List<char>();

    public WindowState(IntPtr windowHandle, IntPtr glContext)
    {
        this.WindowHandle = windowHandle;
        this.GlContext = glContext;
    }

    bool IRenderTarget.IsWindow() => true;

    public Vector2 GetPosition() => this.position;

    public void SetPosition(Vector2 value)
    {
        this.position = value;
    }

    public float GetX() => this.GetPosition().X;

    public float GetY() => this.GetPosition().Y;

    void IRenderTarget.Present()
    {
        Renderer.Present(this);
    }

    void IRenderTarget.Clear(Color color)
    {
        Renderer.Clear(this, color);
    }

    public bool HasKeyboardFocus()
    {
        return SDL.SDL_GetKeyboardFocus() == this.WindowHandle;
    }

    public bool IsHidden()
    {
        // Tests the HIDDEN bit of the window's current SDL flags; IsFullscreen does the same for
        // the FULLSCREEN bit.
        return (SDL.SDL_GetWindowFlags(this.WindowHandle) & (uint)SDL.SDL_WindowFlags.SDL_WINDOW_HIDDEN) != 0u;
    }

    public bool IsFullscreen()
    {
        return (SDL.SDL_GetWindowFlags(this.WindowHandle) & (uint)SDL.SDL_WindowFlags.SDL_WINDOW_FULLSCREEN) != 0u;
    }

    public void SetFullscreen(bool fullscreen)
    {
        // Uses desktop-resolution fullscreen, whose flag includes the FULLSCREEN bit, so
        // IsFullscreen then reports true. Passing false sends 0 and returns to windowed.
        SDL.SDL_SetWindowFullscreen(this.WindowHandle, fullscreen ? (uint)SDL.SDL_WindowFlags.SDL_WINDOW_FULLSCREEN_DESKTOP : 0u);
    }

    public void Show()
    {
        SDL.SDL_ShowWindow(this.WindowHandle);
    }

    public void Hide()
    {
        SDL.SDL_HideWindow(this.WindowHandle);
    }

    public void Raise()
    {
        SDL.SDL_RaiseWindow(this.WindowHandle);
    }

    public Index2 GetCurrentDisplaySize()
    {
        return GetDisplaySize(SDL.SDL_GetWindowDisplayIndex(this.WindowHandle));
    }

    public static Index2 GetDisplaySize(int displayIndex)
    {
        SDL.SDL_DisplayMode mode;
        // On Mac, uses the display's first listed mode (index 0); on other platforms, uses the
        // desktop mode.
        if (GameConstants.CurrentPlatform == PlatformKind.Mac)
        {
            SDL.SDL_GetDisplayMode(displayIndex, 0, out mode);
        }
        else
        {
            SDL.SDL_GetDesktopDisplayMode(displayIndex, out mode);
        }

        return new Index2(mode.w, mode.h);
    }
}
