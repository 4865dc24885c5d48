/*
 * Turns currency amounts into short display text and money amounts into culture-formatted strings.
 * CurrencyToString picks a magnitude band, scales the value with integer division so extra digits
 * are cut off rather than rounded, and appends the band's suffix letter.
 */
using System.Globalization;
using UnityEngine;

public static class CurrencyFormatter
{
    /// <summary>
    /// Each value is the character code printed by the cast to char, so the smallest band ends in a
    /// space.
    /// </summary>
    private enum Suffix
    {
        _ = 32,
        K = 75,
        M = 77,
        B = 66
    };

    /// <summary>
    /// Upper bound of each band; below 10000 the number is printed whole.
    /// </summary>
    private enum MaxValue
    {
        _ = 10000,
        K = 1000000,
        M = 1000000000,
        B = int.MaxValue
    };


    public static string CurrencyToString(long value, int decimalSpaces = 1)
    {
        const bool bPrintValueInK = false;

        if (decimalSpaces < 0 || decimalSpaces > 2)
        {
            MonoBehaviour.print("ERROR: Decimal spaces out of bounds");
            return null;
        }

        Suffix suffix = Suffix._;
        int decimalSpacer = GetDecimalPlacer(decimalSpaces);
        string decimalFormatter = GetFormatter(decimalSpaces);

        string outputString = string.Empty;

        bool bNegative = value < 0;
        long valueAsPositive = bNegative ? -value : value; //negative values must be converted to positive to be divided and calculated

        if (valueAsPositive < (long)MaxValue._)
        {
            outputString = valueAsPositive.ToString();
            suffix = Suffix._;
        }
        else if (valueAsPositive < (long)MaxValue.K)
        {
            // With one decimal, 12345 / (1000 / 10) = 123, then 123 / 10 = 12.3, giving "12.3K";
            // with two decimals, 12345 / 10 = 1234 gives "12.34K".
            outputString = ((float)(valueAsPositive / (((int)MaxValue._ / 10) / decimalSpacer)) / decimalSpacer).ToString(decimalFormatter);
            suffix = (bPrintValueInK) ? Suffix._ : Suffix.K;
        }
        else if (valueAsPositive < (long)MaxValue.M)
        {
            // E.g. with one decimal, 2500000 / 100000 = 25, then 25 / 10 = 2.5, giving "2.5M".
            outputString = ((float)(valueAsPositive / ((int)MaxValue.K / decimalSpacer)) / decimalSpacer).ToString(decimalFormatter);
            suffix = Suffix.M;
        }
        else
        {
            outputString = ((float)(valueAsPositive / ((int)MaxValue.M / decimalSpacer)) / decimalSpacer).ToString(decimalFormatter);
            suffix = Suffix.B;
        }

        return string.Format("{0}{1}{2}", (bNegative) ? "-" : string.Empty, outputString, (char)suffix);
    }

    public static string MoneyToString(float value, string languageCode)
    {
        // Symbol, separators and decimals come from the given culture; an unknown code makes the
        // CultureInfo constructor throw.
        CultureInfo culture = new CultureInfo(languageCode);
        return value.ToString("c", culture); //c stands for currency
    }

    /// <summary>
    /// Returns 10 to the power decimalSpaces: 0 gives 1, and 2 gives 100.
    /// </summary>
    private static int GetDecimalPlacer(int decimalSpaces)
    {
        int decimalPlacer = 1;
        for (int i = 0; i < decimalSpaces; i++)
        {
            decimalPlacer *= 10;
        }
        return decimalPlacer;
    }

    private static string GetFormatter(int decimalSpaces)
    {
        string decimalFormatter = "0";

        if (decimalSpaces > 0)
        {
            decimalFormatter += ".";
        }

        for (int i = 0; i < decimalSpaces; ++i)
        {
            decimalFormatter += "0";
        }

        return decimalFormatter;
    }

}
