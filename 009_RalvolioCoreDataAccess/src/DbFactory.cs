/*
 * Declares the data-access contracts: a column type enumeration, a factory that hands out
 * SqlConnections with an optional uncommitted-read flag, a formatter turning a database value into
 * text, and a factory for parameterised commands and data adapters.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace Ralvolio.Core.DataAccess
{
    public enum ColumnType
    {
        eUnknown,
        eDateTimeOffset,
        eGeography,
        eImage,
        eText,
        eChar,
        eInt,
        eFloat,
        eDateTime,
        eVarchar
    }


    public interface IDbConnectionFactory
    {
        string ConnectionString { get; }
        SqlConnection CreateDbConnection(bool canReadUncommitted = false);
    }

    public interface IDbEntryFormatter
    {
        string ToRalvolioFormat(object dbEntry);
    }

    public interface IDbFactory
    {
        DbCommand CreateCommand(DbConnection connection, string query, Dictionary<string, object> parameters);
        DbDataAdapter CreateDataAdapter(DbConnection connection, string query);
    }
}
