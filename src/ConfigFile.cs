using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// A text file of key=value lines. Every change is written to the file at once; a missing file
/// reads as empty. Backslashes and line breaks in a value are stored as \\ and \n.
/// </summary>
public sealed class ConfigFile
{
    private readonly string fileName;
    private readonly SortedDictionary<string, string> values = new SortedDictionary<string, string>();

    public ConfigFile(string fileName)
    {
        this.fileName = fileName;
        if (File.Exists(fileName))
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    this.values[line.Substring(0, split)] = Unescape(line.Substring(split + 1));
                }
            }
        }
    }

    public Maybe<string> GetValue(string key)
    {
        string value;
        if (this.values.TryGetValue(key, out value))
        {
            return value;
        }
        return EmptyHolder.None;
    }

    /// <summary>
    /// Nothing when the key is missing or the parser refuses its value.
    /// </summary>
    public Maybe<T> GetValueAs<T>(ConfigParser<T> parser, string key)
    {
        T result;
        string value;
        if (this.values.TryGetValue(key, out value) && parser(value, out result))
        {
            return result;
        }
        return EmptyHolder.None;
    }

    public void SetValue(string key, string value)
    {
        this.values[key] = value;
        this.Write();
    }

    public void RemoveValue(string key)
    {
        if (this.values.Remove(key))
        {
            this.Write();
        }
    }

    private void Write()
    {
        var text = new StringBuilder();
        foreach (var pair in this.values)
        {
            text.Append(pair.Key).Append('=').Append(pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n")).Append('\n');
        }
        string folder = Path.GetDirectoryName(Path.GetFullPath(this.fileName));
        Directory.CreateDirectory(folder);
        File.WriteAllText(this.fileName, text.ToString());
    }

    private static string Unescape(string value)
    {
        var text = new StringBuilder();
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] == '\\' && i + 1 < value.Length)
            {
                i++;
                text.Append(value[i] == 'n' ? '\n' : value[i]);
            }
            else
            {
                text.Append(value[i]);
            }
        }
        return text.ToString();
    }
}
