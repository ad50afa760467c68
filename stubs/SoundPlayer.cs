using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class SoundPlayer
{
    public static Maybe<SoundHandle> Play(Sound sound, float volume) => throw new NotImplementedException();
}
