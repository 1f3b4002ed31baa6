/*
 * Reads typed values from a DbDataReader by column index without throwing on NULL or on a type
 * mismatch: each typed helper calls GetValueSafeWithDefault, which falls back to a default
 * instead.
 */
using System;
using System.Data.Common;

namespace Ralvolio.Core.DataAccess;

public static class SqlDataReaderExtension
{
    /// <summary>
    /// NULL returns the default, and a column whose type is exactly T is read directly. Any other
    /// type goes through Convert.ChangeType, and a failed conversion also returns the default. E.g.
    /// GetIntSafe on a long column holding 5 converts to 5, but a value beyond int range overflows
    /// and yields 0.
    /// </summary>
    public static T GetValueSafeWithDefault<T>(this DbDataReader reader, int columnIndex, T defaultValue) where T : IConvertible
    {
        if (reader.IsDBNull(columnIndex))
        {
            return defaultValue;
        }

        T value;
        if (reader.GetFieldType(columnIndex) != typeof(T))
        {
            try
            {
                value = (T)Convert.ChangeType(reader.GetValue(columnIndex), typeof(T));
            }
            catch (System.Exception)
            {
                value = defaultValue;
            }
        }
        else
        {
            return reader.GetFieldValue<T>(columnIndex);
        }

        return value;
    }

    public static string GetStringSafe(this DbDataReader reader, int columnIndex, string defaultValue = "")
    {
        return reader.GetValueSafeWithDefault<string>(columnIndex, defaultValue);
    }

    public static double GetDoubleSafe(this DbDataReader reader, int columnIndex)
    {
        return reader.GetValueSafeWithDefault<double>(columnIndex, 0);
    }

    public static long GetLongSafe(this DbDataReader reader, int columnIndex)
    {
        return reader.GetValueSafeWithDefault<long>(columnIndex, 0);
    }

    public static int GetIntSafe(this DbDataReader reader, int columnIndex)
    {
        return reader.GetValueSafeWithDefault<int>(columnIndex, 0);
    }

    public static bool GetBoolSafe(this DbDataReader reader, int columnIndex)
    {
        return reader.GetValueSafeWithDefault<bool>(columnIndex, false);
    }
}
