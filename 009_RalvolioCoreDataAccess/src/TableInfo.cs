/*
 * Holds one table's checked name, optional icon text and per-language labels as MetaLoader builds
 * them; a null, empty or space-led name or null labels throw MetaInfoException, while a null icon
 * is allowed.
 */
using System;
using System.Collections.Generic;

namespace Ralvolio.Core.DataAccess;

public readonly struct TableInfo
{
    public readonly string TableName;
    public readonly string Icon;
    public readonly Dictionary<Language, string> Labels;

    public TableInfo(string tableName, string icon, Dictionary<Language, string> labels)
    {
        if (string.IsNullOrEmpty(tableName) || tableName.StartsWith(" "))
        {
            throw new MetaInfoException("Invalid Table Name");
        }

        if (labels == null)
        {
            throw new MetaInfoException("Invalid Table Labels");
        }

        TableName = tableName;
        Icon = icon;
        Labels = labels;
    }
}
