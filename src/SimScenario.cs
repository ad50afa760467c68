using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimScenario
{
    public bool PauseRequested;

    public bool IsWon() => throw new NotImplementedException();

    public void Update(float ticksPerSecond, float delta, bool a) => throw new NotImplementedException();

    public Maybe<string> GetHostLabel(SimHost host, bool a) => throw new NotImplementedException();

    public ExaValue GetRegisterValue(SimRegister register, bool a, Team team, bool b) => throw new NotImplementedException();

    public void DrawBackground(float delta, bool a) => throw new NotImplementedException();

    public void DrawForeground(float delta, bool a) => throw new NotImplementedException();

    public void DrawOverlay(float delta, bool a) => throw new NotImplementedException();
}
