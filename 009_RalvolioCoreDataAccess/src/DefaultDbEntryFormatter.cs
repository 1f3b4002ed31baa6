/*
 * Turns a database value into a string. Double, decimal and float use the invariant culture, so
 * 1.5 becomes "1.5" under every locale; other values go through Convert.ToString with the current
 * culture.
 */
using System;
using System.Globalization;

namespace Ralvolio.Core.DataAccess;

public class DefaultDbEntryFormatter : IDbEntryFormatter
{
    public virtual string ToRalvolioFormat(object dbEntry)
    {
        if (dbEntry is double doubleValue)
        {
            return doubleValue.ToString(CultureInfo.InvariantCulture);
        }
        if (dbEntry is decimal decimalValue)
        {
            return decimalValue.ToString(CultureInfo.InvariantCulture);
        }
        if (dbEntry is float floatValue)
        {
            return floatValue.ToString(CultureInfo.InvariantCulture);
        }
        return Convert.ToString(dbEntry);
    }
}
