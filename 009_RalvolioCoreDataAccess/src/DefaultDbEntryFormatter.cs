using System;
using System.Globalization;

namespace Ralvolio.Core.DataAccess;

/// <summary>
/// Turns database values into strings, with numbers always written in invariant culture.
/// </summary>
public class DefaultDbEntryFormatter : IDbEntryFormatter
{
    public virtual string ToRalvolioFormat(object dbEntry)
    {
        // Invariant culture keeps the decimal point a dot regardless of the thread's culture, e.g.
        // 1.5 never becomes "1,5".
        if (dbEntry is double)
        {
            return ((double)dbEntry).ToString(CultureInfo.InvariantCulture);
        }
        if (dbEntry is decimal)
        {
            return ((decimal)dbEntry).ToString(CultureInfo.InvariantCulture);
        }
        if (dbEntry is float)
        {
            return ((float)dbEntry).ToString(CultureInfo.InvariantCulture);
        }
        // Any other type, including null, goes through Convert.ToString.
        return Convert.ToString(dbEntry);
    }
}
