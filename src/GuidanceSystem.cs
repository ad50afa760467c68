using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class GuidanceSystem
{
    public void ReportCampaignGuidanceSeen(string campaignName) => throw new NotImplementedException();
}
