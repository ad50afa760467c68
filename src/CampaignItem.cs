using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class CampaignItem
{
    public Vignette Vignette;

    public Item Music;

    public ItemKind Kind;

    public string VignetteId;

    public bool CanPlayFirstMission() => throw new NotImplementedException();

    public bool CanPlaySecondMission() => throw new NotImplementedException();
}
