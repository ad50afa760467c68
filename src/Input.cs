using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class Input
{
    public static float ScreenWidth;

    public static float ScreenHeight;

    public static void bhs() => throw new NotImplementedException();

    public static bool IsKeyPressed(SDL.SDL_Keycode key) => throw new NotImplementedException();

    public static bool IsButtonPressed(InputButton button) => throw new NotImplementedException();

    public static bool MouseReleased(InputButton button) => throw new NotImplementedException();

    public static bool IsConfirmPressed() => throw new NotImplementedException();

    public static Vector2 MousePosition() => throw new NotImplementedException();

    public static Vector2 GetWindowSize() => throw new NotImplementedException();

    public static Bounds2 ScreenBounds() => throw new NotImplementedException();
}
