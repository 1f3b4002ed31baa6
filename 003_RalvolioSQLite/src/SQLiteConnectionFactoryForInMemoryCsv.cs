/*
 * Gives each caller a new in-memory SQLite database that is filled from CSV files, one table per
 * file. The loading and error handling happen in SqlConnectionHelper, and this factory only keeps
 * the file map and culture for it.
 */
using Ralvolio.Core.DataAccess;
using System.Collections.Generic;
using System.Globalization;

namespace Ralvolio.SQLite
{
    public class SQLiteConnectionFactoryForInMemoryCsv : IDbConnectionFactory
    {
        /// <summary>
        /// Maps a CSV file path to a table name. The table name is placed unquoted into CREATE
        /// TABLE and INSERT, so it must already be a valid SQLite identifier.
        /// </summary>
        private readonly Dictionary<string, string> m_CsvFilePathsToTableNames;
        private readonly CultureInfo m_Culture;
        public string ConnectionString { get; }
        public SQLiteConnectionFactoryForInMemoryCsv(Dictionary<string, string> csvFilePathsToTableNames, CultureInfo culture)
        {
            m_CsvFilePathsToTableNames = csvFilePathsToTableNames;
            m_Culture = culture;
        }
        /// <summary>
        /// Every call reads all the CSV files again into a separate database, so connections never
        /// see each other's data.
        /// </summary>
        public SqlConnection CreateDbConnection(bool canReadUncommitted)
        {
            return SqlConnectionHelper.CreateRalvolioSqlConnectionForInMemoryCsv(m_CsvFilePathsToTableNames, m_Culture);
        }
    }
}
