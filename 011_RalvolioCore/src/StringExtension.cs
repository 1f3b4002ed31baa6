/*
 * Substring test with a chosen comparison; a null source gives false because the lifted comparison
 * null >= 0 is false.
 */
using System;

namespace Ralvolio.Core
{
    public static class StringExtension
    {
        public static bool Contains(this string source, string value, StringComparison comparisonType) => source?.IndexOf(value, comparisonType) >= 0;
    }
}
