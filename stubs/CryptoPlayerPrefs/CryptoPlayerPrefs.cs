// Stand-in for CryptoPlayerPrefs, the encrypted prefs store that older saves used (Counter.cs
// moves them over). Nothing writes this store any more, so it is empty, as on a new device.
using System.Collections.Generic;

public static class CryptoPlayerPrefs
{
    private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static bool HasKey(string key)
    {
        return values.ContainsKey(key);
    }

    public static int GetInt(string key)
    {
        return values.TryGetValue(key, out int value) ? value : 0;
    }

    public static void DeleteAll()
    {
        values.Clear();
    }
}
