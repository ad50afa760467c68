using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class CampaignLookup
{
    public static Maybe<CampaignItem> Find(string id) => throw new NotImplementedException();
}
