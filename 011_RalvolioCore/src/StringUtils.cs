/*
 * Checks that every UTF-16 char is at most 127; an empty string returns true.
 */
using System.Linq;

namespace Ralvolio.Core
{
    public static class StringUtils
    {
        public static bool IsAsciiEncoded(string stringToCheck)
        {
            return stringToCheck.All(c => c <= 127);
        }
    }
}
