/// <summary>
/// Holds twenty-four localized text entries as static read-only fields. Each entry is built once,
/// when the class is first used, by passing a looked-up key and an empty second argument to
/// LocalizationFactory.Make. Nothing in this class reads or changes the fields after that; callers
/// reference them directly.
/// </summary>
internal static class LocalizedStrings
{

    /// <summary>
    /// Each field's text is picked by the integer handle passed to StringLookup.Get, so changing a
    /// handle changes which text the field holds. The field order plays no part in the lookup.
    /// Static field initializers run together on first access to any member, so if any one lookup
    /// throws, the whole class fails with a type initialization error.
    /// </summary>
    public static readonly LocString Text01 = LocalizationFactory.Make(StringLookup.Get(-1969032521), "");
    public static readonly LocString Text02 = LocalizationFactory.Make(StringLookup.Get(-1969032355), "");
    public static readonly LocString Text03 = LocalizationFactory.Make(StringLookup.Get(-1969032348), "");
    public static readonly LocString Text04 = LocalizationFactory.Make(StringLookup.Get(-1969032441), "");
    public static readonly LocString Text05 = LocalizationFactory.Make(StringLookup.Get(-1969032404), "");
    public static readonly LocString Text06 = LocalizationFactory.Make(StringLookup.Get(-1969032397), "");
    public static readonly LocString Text07 = LocalizationFactory.Make(StringLookup.Get(-1969032227), "");
    public static readonly LocString Text08 = LocalizationFactory.Make(StringLookup.Get(-1969032217), "");
    public static readonly LocString Text09 = LocalizationFactory.Make(StringLookup.Get(-1969032305), "");
    public static readonly LocString Text10 = LocalizationFactory.Make(StringLookup.Get(-1969032297), "");
    public static readonly LocString Text11 = LocalizationFactory.Make(StringLookup.Get(-1969032257), "");
    public static readonly LocString Text12 = LocalizationFactory.Make(StringLookup.Get(-1969033127), "");
    public static readonly LocString Text13 = LocalizationFactory.Make(StringLookup.Get(-1969033098), "");
    public static readonly LocString Text14 = LocalizationFactory.Make(StringLookup.Get(-1969033188), "");
    public static readonly LocString Text15 = LocalizationFactory.Make(StringLookup.Get(-1969033160), "");
    public static readonly LocString Text16 = LocalizationFactory.Make(StringLookup.Get(-1969033000), "");
    public static readonly LocString Text17 = LocalizationFactory.Make(StringLookup.Get(-1969032971), "");
    public static readonly LocString Text18 = LocalizationFactory.Make(StringLookup.Get(-1969033041), "");
    public static readonly LocString Text19 = LocalizationFactory.Make(StringLookup.Get(-1969033036), "");
    public static readonly LocString Text20 = LocalizationFactory.Make(StringLookup.Get(-1969032852), "");
    public static readonly LocString Text21 = LocalizationFactory.Make(StringLookup.Get(-1969032958), "");
    public static readonly LocString Text22 = LocalizationFactory.Make(StringLookup.Get(-1969032910), "");
    public static readonly LocString Text23 = LocalizationFactory.Make(StringLookup.Get(-1969032740), "");
    public static readonly LocString Text24 = LocalizationFactory.Make(StringLookup.Get(-1969032719), "");
}
