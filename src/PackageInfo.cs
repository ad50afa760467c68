/*
 * Holder for a text and a string list that starts empty.
 */
using System.Collections.Generic;

public sealed class PackageInfo
{
    public string Text;

    public List<string> Items = new List<string>();
}
