using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SavingSystem
{
    public void ReportCampaignProgress(string campaignName, int progress) => throw new NotImplementedException();
}
