using System;

/// <summary>
/// String helpers for reading the old save file.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// The text after the first start marker up to the next end marker, markers left out. A missing
    /// marker throws FormatException.
    /// </summary>
    public static string Between(this string value, string start, string end)
    {
        int from = value.IndexOf(start, StringComparison.Ordinal);
        int to = from < 0 ? -1 : value.IndexOf(end, from + start.Length, StringComparison.Ordinal);
        if (to < 0)
        {
            throw new FormatException("no text between " + start + " and " + end);
        }
        return value.Substring(from + start.Length, to - from - start.Length);
    }
}
