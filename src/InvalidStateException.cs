using System;

/// <summary>
/// Thrown when the program reaches a state that its rules do not allow.
/// </summary>
public class InvalidStateException : Exception
{
    public InvalidStateException(string message) : base(message)
    {
    }
}
