/*
 * Formats whole numbers with comma group separators. Text that doesn't parse as an int comes back
 * unchanged, and ints under 999 skip formatting.
 */
using System;
using UnityEngine;

public class Helpers : MonoBehaviour
{
    public static string AddCommas(string str)
    {
        int val = 0;
        if (Int32.TryParse(str, out val))
            return $"{val:#,0}".Replace("٬", ",");
        return str;
    }

    public static string AddCommas(int num)
    {
        if (num < 999)
            return num.ToString();

        return $"{num:#,#}".Replace("٬", ",");
    }

}
