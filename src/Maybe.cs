/*
 * Maybe<T> carries either one value or nothing. A null argument yields nothing, and so does
 * converting EmptyHolder. Equality first compares whether a value is present, then compares the
 * values with the default comparer. GetValue throws when empty, while Else and IfSome reach the
 * value without throwing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Either one value of T or nothing. A null value converts to nothing.
/// </summary>
public struct Maybe<T>
{
    private readonly bool hasValue;
    private readonly T value;

    public Maybe(T value)
    {
        // For a non-nullable value type this test is always true, so Maybe<int>(0) holds 0.
        this.hasValue = value != null;
        this.value = value;
    }

    public static implicit operator Maybe<T>(T value)
    {
        return new Maybe<T>(value);
    }

    public static implicit operator Maybe<T>(EmptyHolder none)
    {
        return default(Maybe<T>);
    }

    public static bool operator ==(Maybe<T> a, Maybe<T> b)
    {
        return a.hasValue == b.hasValue && (!a.hasValue || EqualityComparer<T>.Default.Equals(a.value, b.value));
    }

    public static bool operator !=(Maybe<T> a, Maybe<T> b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Maybe<T> && (Maybe<T>)obj == this;
    }

    public override int GetHashCode()
    {
        // Empty hashes to 0, consistent with equality, which ignores the value field when both
        // sides are empty.
        return this.hasValue ? EqualityComparer<T>.Default.GetHashCode(this.value) : 0;
    }

    public bool HasValue()
    {
        return this.hasValue;
    }

    /// <summary>
    /// Throws InvalidStateException when there is no value.
    /// </summary>
    public T GetValue()
    {
        if (!this.hasValue)
        {
            throw new InvalidStateException("Maybe holds no value.");
        }
        return this.value;
    }

    public T Else(T fallback)
    {
        return this.hasValue ? this.value : fallback;
    }

    public void IfSome(Action<T> action)
    {
        if (this.hasValue)
        {
            action(this.value);
        }
    }
}
