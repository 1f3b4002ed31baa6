/*
 * Reads table and column metadata from the META_ tables over one connection and assembles it into
 * a MetaInfo. LoadAllMetaTables must load the columns first, grouped by table name, because the
 * table pass looks up each table's column list in that dictionary. Each database or validation
 * error inside either pass is rethrown as MetaInfoException with the original message, so callers
 * see one exception type. The loader owns the connection it is given and disposes it when the
 * loader is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Ralvolio.Core.DataAccess;

public class MetaLoader : Disposable
{
    /// <summary>
    /// A null connection fails here rather than on the first query.
    /// </summary>
    public MetaLoader(SqlConnection sqlConnection)
    {
        m_SqlConnection = sqlConnection ?? throw new ArgumentNullException("sqlConnection");
    }

    public MetaInfo LoadAllMetaTables()
    {
        var metaColumns = LoadAllColumnInfos();

        return new MetaInfo(LoadAllIconsAndMetaTableLabels(metaColumns));
    }

    /// <summary>
    /// Builds one MetaTable per result row, pairing each table's labels and icon with the columns
    /// loaded earlier.
    /// </summary>
    private List<MetaTable> LoadAllIconsAndMetaTableLabels(Dictionary<string, List<MetaColumn>> metaColumns)
    {
        // The pivot turns per-language label rows into one row per table with one column per
        // language code, and a missing label comes out as NULL; the left join on rule TI supplies
        // the icon text when a rule is present.
        const string query = @"
                            SELECT TABLE_NAME, ICON, [DE], [FR], [IT], [EN], [NL], [ES], [HR]
                            FROM
                            (
                                SELECT LANGUAGE_ID, META_TABLE.TABLE_NAME, CAST(META_TABLE_RULE.TABLE_RULE_DESC AS VARCHAR(MAX)) AS ICON, CAST(TABLE_LABEL AS VARCHAR(MAX)) AS TABLE_LABEL 
                                FROM META_TABLE 
                                    LEFT JOIN META_TABLE_LABEL ON META_TABLE_LABEL.TABLE_NAME = META_TABLE.TABLE_NAME
		                            LEFT JOIN META_TABLE_RULE ON META_TABLE_RULE.TABLE_NAME = META_TABLE.TABLE_NAME AND META_TABLE_RULE.TABLE_RULE_ID = 'TI'
                            ) AS BASE_DATA
                            PIVOT
                            (
                              MAX(TABLE_LABEL)
                              FOR LANGUAGE_ID IN ([DE], [FR], [IT], [NL], [EN], [HR], [ES])
                            ) AS PIVOT_DATA
                            ";
        using var command = m_SqlConnection.CreateCommand(query);
        try
        {
            using var reader = command.ExecuteReader();

            var metaTables = new List<MetaTable>();
            while (reader.Read())
            {
                // Indices follow the outer SELECT list, not the PIVOT IN list, so 5 is EN and 6 is
                // NL; a NULL label falls back to GetStringSafe's default.
                var labels = new Dictionary<Language, string>
                             {
                                 { Language.eGerman, reader.GetStringSafe(2) },
                                 { Language.eFrench, reader.GetStringSafe(3) },
                                 { Language.eItalian, reader.GetStringSafe(4) },
                                 { Language.eEnglish, reader.GetStringSafe(5) },
                                 { Language.eDutch, reader.GetStringSafe(6) },
                                 { Language.eSpanish, reader.GetStringSafe(7) },
                                 { Language.eCroatian, reader.GetStringSafe(8) }
                             };

                // Passing null as the default keeps a missing icon null rather than turning it
                // into the default string.
                var tableInfo = new TableInfo(
                    reader.GetStringSafe(0),
                    reader.GetStringSafe(1, null),
                    labels);

                // A table with no column rows makes this lookup throw KeyNotFoundException, which
                // ends the whole load as MetaInfoException; column rows for tables absent from
                // META_TABLE are never used.
                metaTables.Add(new MetaTable(tableInfo, metaColumns[tableInfo.TableName]));
            }

            return metaTables;
        }
        catch (System.Exception exception)
        {
            throw new MetaInfoException(exception.Message, exception);
        }
    }

    /// <summary>
    /// Returns all columns keyed by table name, each list in the order the reader delivers its
    /// rows.
    /// </summary>
    private Dictionary<string, List<MetaColumn>> LoadAllColumnInfos()
    {
        // GROUP BY with MAX(META_INDEX.ISPRIMARY) collapses a column that sits in several indexes
        // into one row, which is primary if any of those indexes marks it so; a column in no index
        // gets NULL there.
        const string query = @"
                            WITH LABEL_DATA AS 
                            (
                                SELECT 
                                    PIVOT_DATA.COLUMN_NAME, 
                                    PIVOT_DATA.TABLE_NAME,
                                    [DE], [FR], [IT], [EN], [NL], [ES], [HR]
                                FROM
                                (
                                  SELECT 
                                    LANGUAGE_ID, COLUMN_NAME, TABLE_NAME, CAST(COLUMN_LABEL AS VARCHAR(MAX)) AS COLUMN_LABEL 
                                  FROM
                                    META_COLUMN_LABEL
                                ) AS BASE_DATA
                                PIVOT
                                (
                                  MAX(COLUMN_LABEL)
                                  FOR LANGUAGE_ID IN ([DE], [FR], [IT], [NL], [EN], [HR], [ES])
                                ) AS PIVOT_DATA
                            ) 
                            SELECT
                                META_COLUMN.TABLE_NAME,
                                META_COLUMN.COLUMN_NAME,
                                META_COLUMN.COLUMN_TYPE,
                                META_COLUMN.COLUMN_SIZE,
                                MAX(META_INDEX.ISPRIMARY) AS ISPRIMARY,
                                META_COLUMN.NULLABLE,
                                META_COLUMN.AUTO_INCREMENT,
                                [DE], [FR], [IT], [EN], [NL], [ES], [HR]
                            FROM
                                META_COLUMN
                                LEFT JOIN LABEL_DATA ON LABEL_DATA.TABLE_NAME = META_COLUMN.TABLE_NAME AND LABEL_DATA.COLUMN_NAME = META_COLUMN.COLUMN_NAME
                                LEFT JOIN META_INDEX_COLUMN ON META_COLUMN.TABLE_NAME = META_INDEX_COLUMN.TABLE_NAME AND META_COLUMN.COLUMN_NAME = META_INDEX_COLUMN.COLUMN_NAME
                                LEFT JOIN META_INDEX ON META_INDEX_COLUMN.TABLE_NAME = META_INDEX.TABLE_NAME AND META_INDEX_COLUMN.INDEX_NAME = META_INDEX.INDEX_NAME
                            GROUP BY 
                                META_COLUMN.TABLE_NAME,
                                META_COLUMN.COLUMN_NAME,
                                META_COLUMN.COLUMN_TYPE,
                                META_COLUMN.COLUMN_SIZE,
                                META_COLUMN.NULLABLE,
                                META_COLUMN.AUTO_INCREMENT,
                                [DE], [FR], [IT], [EN], [NL], [ES], [HR]
            ";
        using var command = m_SqlConnection.CreateCommand(query);
        try
        {
            using var reader = command.ExecuteReader();

            var tableColumns = new Dictionary<string, List<MetaColumn>>();
            while (reader.Read())
            {
                var tableName = reader.GetStringSafe(0);
                var labels = new Dictionary<Language, string>
                             {
                                 { Language.eGerman, reader.GetStringSafe(7) },
                                 { Language.eFrench, reader.GetStringSafe(8) },
                                 { Language.eItalian, reader.GetStringSafe(9) },
                                 { Language.eEnglish, reader.GetStringSafe(10) },
                                 { Language.eDutch, reader.GetStringSafe(11) },
                                 { Language.eSpanish, reader.GetStringSafe(12) },
                                 { Language.eCroatian, reader.GetStringSafe(13) }
                             };

                // Indices 4 to 6 count as true only when they read exactly 1, so an unindexed
                // column's NULL primary flag reads as 0 and false; the type code at index 2 goes
                // through ColumnTypeConverter.FromInt.
                var columnInfo = new ColumnInfo(
                    reader.GetStringSafe(1),
                    labels,
                    reader.GetIntSafe(2),
                    reader.GetIntSafe(3),
                    reader.GetIntSafe(4) == 1,
                    reader.GetIntSafe(5) == 1,
                    reader.GetIntSafe(6) == 1);

                // The first column seen for a table creates its list; later columns of that table
                // append to it.
                List<MetaColumn> metaColumns;
                if (!tableColumns.TryGetValue(tableName, out metaColumns))
                {
                    metaColumns = new List<MetaColumn>();
                    tableColumns.Add(tableName, metaColumns);
                }

                metaColumns.Add(new MetaColumn(columnInfo));
            }

            return tableColumns;
        }
        catch (System.Exception exception)
        {
            // Validation failures from ColumnInfo arrive here as MetaInfoException too and are
            // wrapped in a second one carrying the same message.
            throw new MetaInfoException(exception.Message, exception);
        }
    }

    protected override void DoDispose()
    {
        m_SqlConnection?.Dispose();
    }

    private readonly SqlConnection m_SqlConnection;
}
