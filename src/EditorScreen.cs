using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class EditorScreen
{
    public static Matrix4 ViewDown;

    public static Matrix4 ViewRight;

    public static Matrix4 ViewLeft;

    public static Matrix4 ViewUp;

    public static Vector2 TileSize;

    public static float[] FacingHeights;
}
