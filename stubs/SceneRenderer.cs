using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class SceneRenderer
{
    public static RenderState State() => throw new NotImplementedException();

    public static void DrawTextureInBounds(Texture texture, Color color, Bounds2 bounds) => throw new NotImplementedException();

    public static void Draw(Texture texture, Vector2 position) => throw new NotImplementedException();

    public static void DrawTextureColored(Texture texture, Color color, Vector2 position) => throw new NotImplementedException();

    public static void DrawScaled(Texture texture, Color color, Vector2 position, Vector2 size) => throw new NotImplementedException();

    public static void DrawWithModes(Texture texture, Color color, Vector2 position, BlendMode blend, SamplerState sampler) => throw new NotImplementedException();

    public static void DrawTextureRegion(Texture texture, Color color, Vector2 position, Vector2 size, Bounds2 uv, BlendMode blend, SamplerState sampler) => throw new NotImplementedException();

    public static void DrawTransformed(Texture texture, Color color, Matrix4 transform) => throw new NotImplementedException();

    public static void DrawQuad(Color color, Bounds2 bounds) => throw new NotImplementedException();

    public static void DrawQuad(Texture texture, MeshVertex a, MeshVertex b, MeshVertex c, MeshVertex d) => throw new NotImplementedException();

    public static Bounds2 MeasureText(string text, Vector2 position, TextFont font, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight) => throw new NotImplementedException();

    public static void DrawText(string text, Vector2 position, TextFont font, Color color, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight, int a, Color outline, int maxCharacters, Matrix4? transform, float b, Color shadow, bool c, bool d) => throw new NotImplementedException();

    public static void DrawTransformedText(string text, Vector2 position, TextFont font, Color color, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight, int a, Color outline, int maxCharacters, Matrix4 transform, float b, Color shadow, bool c, bool d) => throw new NotImplementedException();

    public static void DrawTypedText(string text, Vector2 position, TextFont font, Color color, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight, int a, Color outline, int maxCharacters) => throw new NotImplementedException();
}
