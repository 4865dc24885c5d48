/*
 * Helpers that print a byte array as lowercase two-digit hex and a GSData object as its JSON text.
 */
using System.Linq;

public static class DataExtensions
{
    public static string ToHex(this byte[] bytes)
    {
        return string.Concat(bytes.Select(b => b.ToString("x2")));
    }

    public static string xToString(this GameSparks.Core.GSData data)
    {
        return data.JSON;
    }
}
