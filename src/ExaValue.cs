/*
 * Holds a value that is either an int or a string, set by the matching constructor or implicit
 * conversion, and compares and displays it. Comparisons between an int and a string, in either
 * order, always return false, so such a pair is neither equal, less nor greater.
 */
using System.Collections.Generic;
using System.Linq;

public struct ExaValue
{
    public readonly int? IntValue;
    public readonly string StringValue;

    public ExaValue(int number)
    {
        IntValue = number;
        StringValue = null;
    }

    public ExaValue(string text)
    {
        IntValue = null;
        StringValue = text;
    }

    public static implicit operator ExaValue(int number)
    {
        return new ExaValue(number);
    }

    public static implicit operator ExaValue(string text)
    {
        return new ExaValue(text);
    }

    #region Methods
    public bool HasIntValue()
    {
        return IntValue != null;
    }

    public bool HasStringValue()
    {
        return StringValue != null;
    }

    public string ToDisplayString(bool preserveEscapeCharacters)
    {
        if (HasIntValue())
        {
            return IntValue.Value.ToString();
        }
        else
        {
            if (!preserveEscapeCharacters)
            {
                // Without escape preservation, escape characters are stripped and the
                // capitalization step is applied; ints never go through this path.
                return Utility.PreserveCapitalization(Utility.StripEscapeCharacters(StringValue));
            }
            return StringValue;
        }
    }

    /// <summary>
    /// Lists are equal when they have the same length and each pair of elements matches by
    /// EqualsValue. For example, [1, "a"] and [1, "A"] differ, because strings compare exactly.
    /// </summary>
    public static bool AreListsEqual(IList<ExaValue> a, IList<ExaValue> b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        for (int i = 0; i < a.Count; i += 1)
        {
            if (!a[i].EqualsValue(b[i]))
            {
                return false;
            }
        }
        return true;
    }

    public bool EqualsValue(ExaValue other)
    {
        if (HasIntValue() && other.HasIntValue() && IntValue == other.IntValue)
        {
            return true;
        }
        else if (HasStringValue() && other.HasStringValue())
        {
            return StringValue == other.StringValue;
        }
        return false;
    }

    public bool IsLessThan(ExaValue a)
    {
        if (HasIntValue() && a.HasIntValue())
        {
            return IntValue.Value < a.IntValue.Value;
        }
        else if (HasStringValue() && a.HasStringValue())
        {
            // string.CompareTo orders by the current culture, not by ordinal.
            return StringValue.CompareTo(a.StringValue) < 0;
        }
        return false;
    }

    public bool IsGreaterThan(ExaValue a)
    {
        if (HasIntValue() && a.HasIntValue())
        {
            return IntValue.Value > a.IntValue.Value;
        }
        else if (HasStringValue() && a.HasStringValue())
        {
            return StringValue.CompareTo(a.StringValue) > 0;
        }
        return false;
    }

    /// <summary>
    /// Only the int 0 is false; every string, including an empty one, is true.
    /// </summary>
    public bool IsTruthy()
    {
        if (HasIntValue())
        {
            return IntValue.Value != 0;
        }
        else
        {
            return true;
        } // Any other value is considered true
    }
    #endregion
}

public static class ExaValueExtensions
{
    /// <summary>
    /// Each number or text becomes one ExaValue, in the same order, collected into a new array.
    /// </summary>
    public static ExaValue[] ToExaValues(this IEnumerable<int> numbers)
    {
        return numbers.Select((value) => new ExaValue(value)).ToArray();
    }

    public static ExaValue[] ToExaValues(this IEnumerable<string> texts)
    {
        return texts.Select((value) => new ExaValue(value)).ToArray();
    }
}
