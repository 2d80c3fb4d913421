/*
 * Adds an OrderByAlphaNumeric extension that sorts by a string key with one shared comparer. The
 * comparer walks both strings side by side, reading runs of ASCII digits as whole numbers and
 * comparing other characters one at a time without regard to case. The first difference decides,
 * and null keys count as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class OrderByAlphaNumericExtension
{
    // Natural order: numbers inside the keys compare by value, so "Episode 2" comes before "Episode 10".
    public static IOrderedEnumerable<T> OrderByAlphaNumeric<T>(this IEnumerable<T> source, Func<T, string> keySelector)
    {
        return source.OrderBy(keySelector, AlphaNumericComparer.Instance);
    }

    class AlphaNumericComparer : IComparer<string>
    {
        public static readonly AlphaNumericComparer Instance = new AlphaNumericComparer();

        public int Compare(string a, string b)
        {
            a = a ?? "";
            b = b ?? "";
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (IsDigit(a[i]) && IsDigit(b[j]))
                {
                    int startA = i, startB = j;
                    while (i < a.Length && IsDigit(a[i])) i++;
                    while (j < b.Length && IsDigit(b[j])) j++;
                    // Leading zeros are dropped, then length and then digits decide, which
                    // compares numbers of any size without parsing. For example, "10" beats "9" on
                    // length, and "007" equals "7".
                    string numberA = a.Substring(startA, i - startA).TrimStart('0');
                    string numberB = b.Substring(startB, j - startB).TrimStart('0');
                    if (numberA.Length != numberB.Length)
                        return numberA.Length.CompareTo(numberB.Length);
                    int digits = string.CompareOrdinal(numberA, numberB);
                    if (digits != 0)
                        return digits;
                }
                else
                {
                    int letters = char.ToUpperInvariant(a[i]).CompareTo(char.ToUpperInvariant(b[j]));
                    if (letters != 0)
                        return letters;
                    i++;
                    j++;
                }
            }
            // When one string runs out, the shorter remainder sorts first, so "Ep" comes before
            // "Ep 1". "a07" and "a7" compare as equal.
            return (a.Length - i).CompareTo(b.Length - j);
        }

        static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }
    }
}
