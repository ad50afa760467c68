using System;
using System.Collections.Generic;

/// <summary>
/// Lookups that answer with nothing instead of throwing.
/// </summary>
public static class DictionaryHelper
{
    public static TValue? GetValueOrNull<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key) where TValue : struct
    {
        TValue value;
        if (dictionary.TryGetValue(key, out value))
        {
            return value;
        }
        return null;
    }

    public static bool TryGetValue<T>(Maybe<T> maybe, out T value)
    {
        value = maybe.Else(default(T));
        return maybe.HasValue();
    }

    /// <summary>
    /// The values that chooser finds, in order, leaving out the items it finds nothing for.
    /// </summary>
    public static IEnumerable<TOut> ChooseValues<TIn, TOut>(IEnumerable<TIn> items, Func<TIn, Maybe<TOut>> chooser)
    {
        var result = new List<TOut>();
        foreach (TIn item in items)
        {
            chooser(item).IfSome(value => result.Add(value));
        }
        return result;
    }
}
