using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class StartCampaignDropExaWindow
{
    public StartCampaignDropExaWindow(int campaignIndex)
    {
        throw new NotImplementedException();
    }
}
