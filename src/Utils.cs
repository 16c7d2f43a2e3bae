/*
 * Formats seconds as a minutes:seconds clock, and integers with thousands separators that do not
 * depend on the local culture.
 */
using System.Globalization;

public static class Utils
{
    public static string TimeToStr(float seconds)
    {
        // Negative time shows as zero, and fractions are dropped: 125.9 gives 125, which prints as
        // 02:05.
        int s = seconds > 0f ? (int)seconds : 0;
        return (s / 60).ToString("00") + ":" + (s % 60).ToString("00");
    }

    public static string IntToMoney(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }
}
