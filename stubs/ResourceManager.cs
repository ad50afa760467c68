using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class ResourceManager
{
    public static void StopSound(SoundHandle handle) => throw new NotImplementedException();
}
