using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public sealed class SavingSystem
{
    private readonly SaveData saveFile;

    public SavingSystem(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    public void ReportCampaignProgress(string campaignName, int progress) => throw new NotImplementedException("issue 5");
}
