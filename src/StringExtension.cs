/*
 * Adds small extension helpers for strings, floats and enums: formatting, truncation, time
 * display, URL escaping and enum parsing.
 */
using System;
using UnityEngine;

public static class StringExtension
{
    public static string Fmt(this string str, params object[] formatParameters)
    {
        return string.Format(str, formatParameters);
    }
    public static string Truncate(this string str, int maxLength)
    {
        if (str.Length > maxLength)
        {
            // The ellipsis is added after maxLength characters, so the result is maxLength + 3
            // characters long.
            return $"{str.Substring(0, maxLength)}{"..."}";
        }
        return str;
    }

    public static string GetFormattedTime(this float time)
    {
        string timeFormat;
        // Times above 1e9 seconds or below 0.001 seconds are shown as "00:00".
        if (time > 1000000000 || time < 0.001f)
        {
            timeFormat = "00:00";
        }
        else
        {
            var t = TimeSpan.FromSeconds(time);
            // For example, 3725 seconds gives "01:02:05" and 125 seconds gives "02:05". t.Hours
            // excludes whole days, so 90000 seconds gives "01:00:00".
            if (t.Hours > 0)
            {
                timeFormat = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
            else
            {
                timeFormat = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            }
        }
        return timeFormat;
    }

    public static string EscapeUrl(this string url)
    {
        // EscapeURL encodes spaces as '+', and each '+' is then replaced with %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
        
    public static T ToEnum<T>(this string value)
    {
        // Parsing ignores case; a name that matches no member throws.
        return (T)Enum.Parse(typeof(T), value, true);
    }

}
