using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class RenderState
{
    public Shader Shader;

    public Shader DefaultShader;

    public Vector2 Parameters;
}
