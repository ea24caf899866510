/*
 * Splits a time in seconds into minute, second and hour digits. It returns them as numbers, as
 * sprite names made from a prefix and a digit, or as "H:M:SS" and "MM:SS" strings. Minutes are
 * always taken modulo one hour, so they stay between 0 and 59.
 */
using UnityEngine;

public static class TimeUtils
{
    public static void GetNumbersForTime(float time, out int tenMinutes, out int unitMinutes, out int tenSeconds, out int unitSeconds)
    {
        // For 3725 seconds: 3725 % 3600 = 125, 125 / 60 = 2.08, so minutes = 2. Then 3725 % 60 =
        // 5, so the digits are 0, 2, 0, 5.
        int minutes = Mathf.FloorToInt(time % 3600 / 60);
        int seconds = Mathf.FloorToInt(time % 60);

        tenMinutes = minutes/10;
        unitMinutes = minutes % 10;
        tenSeconds = seconds/10;
        unitSeconds = seconds % 10;
    }

    public static void GetSpritesNameForTime(float time, out string tenMinutes, out string unitMinutes, out string tenSeconds, out string unitSeconds, string prefix = "IG_")
    {
        int minutes = Mathf.FloorToInt(time % 3600 / 60);
        int seconds = Mathf.FloorToInt(time % 60);

        tenMinutes = prefix + (minutes / 10).ToString();
        unitMinutes = prefix + (minutes % 10).ToString();
        tenSeconds = prefix + (seconds / 10).ToString();
        unitSeconds = prefix + (seconds % 10).ToString();
    }

    public static void GetSpritesNameForTimeAsHHMM(float time, out string tenHours, out string unitHours, out string tenMinutes, out string unitMinutes, string prefix = "TP_n")
    {
        // Hours are not wrapped, so 100 hours or more gives a tens digit above 9. At 3725 seconds,
        // the hour names end in "0" and "1".
        int hours = Mathf.FloorToInt(time / 3600);
        int minutes = Mathf.FloorToInt(time % 3600 / 60);

        tenMinutes = prefix + (minutes / 10).ToString();
        unitMinutes = prefix + (minutes % 10).ToString();

        tenHours = prefix + (hours / 10).ToString();
        unitHours = prefix + (hours % 10).ToString();
    }

    public static string GetTimeAsHMSString(float m_Time)
    {
        string result = "";
        int hours = Mathf.FloorToInt(m_Time / 3600);
        int minutes = Mathf.FloorToInt(m_Time % 3600 / 60);
        int seconds = Mathf.FloorToInt(m_Time % 60);
        // The hours part appears only when hours > 0, and minutes are not padded, so 3725 gives
        // "1:2:05" and 65 gives "1:05".
        result += hours > 0? hours.ToString() + ":" : "";
        result += minutes.ToString() + ":";
        result += seconds > 9? seconds.ToString() : "0" + seconds.ToString();
        return result;
    }

    public static string GetTimeAsMMSString(float m_Time)
    {
        string result = "";
        int minutes = Mathf.FloorToInt(m_Time % 3600 / 60);
        int seconds = Mathf.FloorToInt(m_Time % 60);
        // Both fields are padded to two digits, so 3725 gives "02:05", because whole hours are
        // dropped.
        result += string.Format("{0:00}", minutes) + ":";
        result += string.Format("{0:00}", seconds);
        return result;
    }
}
