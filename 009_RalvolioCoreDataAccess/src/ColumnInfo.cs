/*
 * Holds the checked description of one table column and turns numeric column type codes into a
 * ColumnType and a display name. Both constructors run the same checks. They differ only in
 * whether the type arrives as an integer code, which goes through ColumnTypeConverter.FromInt, or
 * as a ColumnType already. TypeName is always derived from Type through
 * ColumnTypeConverter.ToString, so the two fields cannot disagree.
 */
using System;
using System.Collections.Generic;

namespace Ralvolio.Core.DataAccess;

public readonly struct ColumnInfo
{
    public readonly string ColumnName;
    public readonly Dictionary<Language, string> Labels;
    public readonly ColumnType Type;
    public readonly string TypeName;
    public readonly int Size;
    public readonly bool IsPrimary;
    public readonly bool IsNullable;
    public readonly bool HasAutoIncrement;

    /// <summary>
    /// MetaLoader calls this overload with the raw integer type read from the database; an unlisted
    /// code does not fail but becomes eUnknown with TypeName "Unknown".
    /// </summary>
    public ColumnInfo(
        string columnName,
        Dictionary<Language, string> labels,
        int type,
        int size,
        bool isPrimary,
        bool isNullable,
        bool hasAutoIncrement)
    {
        // A name that is null, empty or starts with a space is rejected; trailing spaces and Size
        // are not checked.
        if (string.IsNullOrEmpty(columnName) || columnName.StartsWith(" "))
        {
            throw new MetaInfoException("Invalid Column Name");
        }

        // Labels may be empty but not null; MetaLoader supplies seven entries, one per language.
        if (labels == null)
        {
            throw new MetaInfoException("Invalid Column Labels");
        }

        ColumnName = columnName;
        Labels = labels;
        Type = ColumnTypeConverter.FromInt(type);
        TypeName = ColumnTypeConverter.ToString(Type);
        Size = size;
        IsPrimary = isPrimary;
        IsNullable = isNullable;
        HasAutoIncrement = hasAutoIncrement;
    }

    public ColumnInfo(
        string columnName,
        Dictionary<Language, string> labels,
        ColumnType type,
        int size,
        bool isPrimary,
        bool isNullable,
        bool hasAutoIncrement)
    {
        if (string.IsNullOrEmpty(columnName) || columnName.StartsWith(" "))
        {
            throw new MetaInfoException("Invalid Column Name");
        }

        if (labels == null)
        {
            throw new MetaInfoException("Invalid Column Labels");
        }

        ColumnName = columnName;
        Labels = labels;
        Type = type;
        TypeName = ColumnTypeConverter.ToString(type);
        Size = size;
        IsPrimary = isPrimary;
        IsNullable = isNullable;
        HasAutoIncrement = hasAutoIncrement;
    }
}

public static class ColumnTypeConverter
{
    /// <summary>
    /// Folds several integer codes onto one ColumnType, e.g. -7, -6, -5, 4 and 5 all give eInt;
    /// unlisted codes such as 0 or 8, and the listed -152 and -150, give eUnknown.
    /// </summary>
    public static ColumnType FromInt(int columnType)
    {
        switch (columnType)
        {
            case -155: return ColumnType.eDateTimeOffset;
            case -154: return ColumnType.eDateTime;
            case -152: return ColumnType.eUnknown;
            case -151: return ColumnType.eGeography;
            case -150: return ColumnType.eUnknown;
            case -11: return ColumnType.eVarchar;
            case -10: return ColumnType.eText;
            case -9: return ColumnType.eVarchar;
            case -8: return ColumnType.eChar;
            case -7: return ColumnType.eInt;
            case -6: return ColumnType.eInt;
            case -5: return ColumnType.eInt;
            case -4: return ColumnType.eImage;
            case -3: return ColumnType.eImage;
            case -2: return ColumnType.eImage;
            case -1: return ColumnType.eText;
            case 1: return ColumnType.eChar;
            case 2: return ColumnType.eFloat;
            case 3: return ColumnType.eFloat;
            case 4: return ColumnType.eInt;
            case 5: return ColumnType.eInt;
            case 6: return ColumnType.eFloat;
            case 7: return ColumnType.eFloat;
            case 9: return ColumnType.eDateTime;
            case 11: return ColumnType.eDateTime;
            case 12: return ColumnType.eVarchar;
            default: return ColumnType.eUnknown;
        }
    }

    /// <summary>
    /// Produces the name stored in ColumnInfo.TypeName; a code of 12 goes through FromInt to
    /// eVarchar and then here to "Varchar". Any value without a case, eUnknown included, yields
    /// "Unknown".
    /// </summary>
    public static string ToString(ColumnType type)
    {
        switch (type)
        {
            case ColumnType.eDateTimeOffset: return "DateTimeOffset";
            case ColumnType.eGeography: return "Geography";
            case ColumnType.eImage: return "Image";
            case ColumnType.eText: return "Text";
            case ColumnType.eChar: return "Char";
            case ColumnType.eInt: return "Int";
            case ColumnType.eFloat: return "Float";
            case ColumnType.eDateTime: return "DateTime";
            case ColumnType.eVarchar: return "Varchar";
            default: return "Unknown";
        }
    }
}
