using System;
using System.Globalization;

public static class NiceCurrencyFormat
{
    private static readonly string[] suffixes = { "", "K", "M", "B", "T", "Qa", "Qi" };

    /// <summary>
    /// Values below 1000^minSplitValue print in full; larger ones are cut, not rounded, to at most
    /// two decimals with a suffix: 1500 gives "1.5K", 2359000 gives "2.35M".
    /// </summary>
    public static string GetValue(ulong value, int minSplitValue = 1)
    {
        int power = 0;
        decimal scaled = value;
        while (scaled >= 1000m)
        {
            scaled /= 1000m;
            power++;
        }

        if (power < minSplitValue)
        {
            return value.ToString();
        }

        return (Math.Truncate(scaled * 100m) / 100m).ToString("0.##", CultureInfo.InvariantCulture) + suffixes[power];
    }
}
