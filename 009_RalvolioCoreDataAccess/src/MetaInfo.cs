/*
 * Indexes a set of MetaTable objects by table name and offers lookup by name plus enumeration of
 * the tables or of their TableInfo; lookup failures surface as MetaInfoException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ralvolio.Core.DataAccess;

public class MetaInfo : IEnumerable<MetaTable>
{
    private readonly Dictionary<string, MetaTable> m_MetaTables;

    /// <summary>
    /// A null or empty list is rejected; two tables with the same TableName make ToDictionary
    /// throw, which is rewrapped as "Invalid list of MetaTables".
    /// </summary>
    public MetaInfo(List<MetaTable> metaTables)
    {
        if (metaTables == null || metaTables.Count == 0)
        {
            throw new MetaInfoException("MetaTables are empty or null");
        }

        try
        {
            m_MetaTables = metaTables.ToDictionary(metaTable => metaTable.Info.TableName, metaTable => metaTable);
        }
        catch (System.Exception exception)
        {
            throw new MetaInfoException("Invalid list of MetaTables", exception);
        }
    }

    /// <summary>
    /// An unknown or null name raises the dictionary's exception, rethrown as MetaInfoException
    /// with the same message.
    /// </summary>
    public MetaTable GetTable(string tableName)
    {
        try
        {
            return m_MetaTables[tableName];
        }
        catch (System.Exception exception)
        {
            throw new MetaInfoException(exception.Message, exception);
        }
    }

    public IEnumerable<MetaTable> GetAllTables()
    {
        return m_MetaTables.Values;
    }

    public TableInfo GetTableInfo(string tableName)
    {
        return GetTable(tableName).Info;
    }

    public IEnumerable<TableInfo> GetAllTableInfo()
    {
        return GetAllTables().Select(metaTable => metaTable.Info);
    }

    public IEnumerator<MetaTable> GetEnumerator()
    {
        return GetAllTables().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
