using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Small helpers for numbers and text.
/// </summary>
public static class Utility
{
    /// <summary>
    /// The character that starts an escape sequence in game text. It is dropped for display and the
    /// character after it is kept.
    /// </summary>
    public const char EscapeCharacter = '\\';

    /// <summary>
    /// Display text keeps its case as stored.
    /// </summary>
    public static string PreserveCapitalization(string text)
    {
        return text;
    }

    /// <summary>
    /// "a\\b" gives "ab"; an escaped escape character stays as one.
    /// </summary>
    public static string StripEscapeCharacters(string text)
    {
        var result = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == EscapeCharacter && i + 1 < text.Length)
            {
                i++;
            }
            result.Append(text[i]);
        }
        return result.ToString();
    }

    /// <summary>
    /// A name of the given length made of random capital letters and digits.
    /// </summary>
    public static string GetRandomName(GameRandom random, int length)
    {
        const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        var name = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            name.Append(characters[random.Range(0, characters.Length)]);
        }
        return name.ToString();
    }

    public static float Clamp01(float value)
    {
        return Math.Max(0f, Math.Min(1f, value));
    }

    public static int Clamp(int value, int min, int max)
    {
        return Math.Max(min, Math.Min(max, value));
    }

    /// <summary>
    /// Sentence case: the first letter capital, the rest small.
    /// </summary>
    public static string FixCase(string text)
    {
        return UcFirst(text.ToLowerInvariant());
    }

    /// <summary>
    /// Maps value from one range onto another, without clamping.
    /// </summary>
    public static float Remap(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
    }

    public static float EaseOutQuart(float t)
    {
        return 1f - (float)Math.Pow(1f - t, 4);
    }

    /// <summary>
    /// Text for the print fonts. These fonts draw every character, so the text stays as it is.
    /// </summary>
    public static string PrintWrap(string text)
    {
        return text;
    }

    public static string UcFirst(string text)
    {
        return text.Length == 0 ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
    }

    public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
        {
            action(item);
        }
    }

    public static bool TryCast<TIn, TOut>(TIn value, out TOut result)
    {
        if (value is TOut)
        {
            result = (TOut)(object)value;
            return true;
        }
        result = default(TOut);
        return false;
    }

    /// <summary>
    /// index modulo count, never negative: -1 gives count - 1.
    /// </summary>
    public static int WrapIndex(int index, int count)
    {
        return ((index % count) + count) % count;
    }

    public static Maybe<T> FindFirst<T>(IEnumerable<T> items, Func<T, bool> predicate)
    {
        foreach (T item in items)
        {
            if (predicate(item))
            {
                return item;
            }
        }
        return EmptyHolder.None;
    }

    public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
    {
        return a + (b - a) * t;
    }
}
