using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public struct MeshVertex
{
    public MeshVertex(Vector3 position, Vector3 normal, Vector2 uv, Vector2 parameters, PackedColor color)
    {
        throw new NotImplementedException();
    }
}
