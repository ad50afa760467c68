using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public sealed class GuidanceSystem
{
    private readonly SaveData saveFile;

    public GuidanceSystem(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    public void ReportCampaignGuidanceSeen(string campaignName) => throw new NotImplementedException("issue 5");
}
