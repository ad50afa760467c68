using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class MusicPlayer
{
    public void Play(Item music) => throw new NotImplementedException();

    public void FadeOut(float seconds) => throw new NotImplementedException();
}
