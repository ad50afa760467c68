/// <summary>
/// Reads a stored string as T, like int.TryParse.
/// </summary>
public delegate bool ConfigParser<T>(string text, out T value);
