/*
 * Indexes one table's columns by column name alongside its TableInfo and offers lookup by name
 * plus enumeration of the columns or of their ColumnInfo; lookup failures surface as
 * MetaInfoException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ralvolio.Core.DataAccess;

public class MetaTable : IEnumerable<MetaColumn>
{
    public readonly TableInfo Info;

    private readonly Dictionary<string, MetaColumn> m_MetaColumns;

    /// <summary>
    /// A table must have at least one column; a duplicate ColumnName makes ToDictionary throw,
    /// which is rewrapped as "Invalid list of MetaColumns".
    /// </summary>
    public MetaTable(TableInfo info, List<MetaColumn> metaColumns)
    {
        if (metaColumns == null || metaColumns.Count == 0)
        {
            throw new MetaInfoException("Invalid Columns");
        }

        Info = info;
        try
        {
            m_MetaColumns = metaColumns.ToDictionary(metaColumn => metaColumn.Info.ColumnName,
                metaColumn => metaColumn);
        }
        catch (System.Exception exception)
        {
            throw new MetaInfoException("Invalid list of MetaColumns", exception);
        }
    }

    /// <summary>
    /// An unknown or null column name raises the dictionary's exception, rethrown as
    /// MetaInfoException carrying the same message.
    /// </summary>
    public MetaColumn GetColumn(string columnName)
    {
        try
        {
            return m_MetaColumns[columnName];
        }
        catch (System.Exception exception)
        {
            throw new MetaInfoException(exception.Message, exception);
        }
    }

    /// <summary>
    /// Returns the dictionary's live values collection, not a copy.
    /// </summary>
    public IEnumerable<MetaColumn> GetAllColumns()
    {
        return m_MetaColumns.Values;
    }

    public ColumnInfo GetColumnInfo(string columnName)
    {
        return GetColumn(columnName).Info;
    }

    public IEnumerable<ColumnInfo> GetAllColumnInfo()
    {
        return GetAllColumns().Select(metaColumn => metaColumn.Info);
    }

    public IEnumerator<MetaColumn> GetEnumerator()
    {
        return GetAllColumns().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
