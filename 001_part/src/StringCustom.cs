/*
 * String helpers returning the text between the first matches of two markers, and the text
 * starting one character past the start of the last match of a marker.
 */
using System;

public static class StringCustom
{
    public static string GetStringBetweenTwoStrings(string mainStr, string str1, string str2)
    {
        int pFrom = mainStr.IndexOf(str1) + str1.Length;
        int pTo = mainStr.IndexOf(str2);
        string result = mainStr.Substring(pFrom, pTo - pFrom);
        return result;
    }

    public static string GetStringAfterString(string mainStr, string str1)
    {
        int pFrom = mainStr.LastIndexOf(str1) + 1;
        string result = mainStr.Substring(pFrom, mainStr.Length - pFrom);
        return result;
    }
}
