/*
 * Creates Ralvolio SqlConnection wrappers around SqliteConnection, either over a database file or
 * over an in-memory database loaded from CSV. For CSV, the header line of each file becomes a
 * table with untyped, quoted columns, and every data row is inserted through positional
 * parameters. Any load failure disposes the database and is rethrown as SqlConnectionException.
 */
using Ralvolio.Core.DataAccess;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;

namespace Ralvolio.SQLite
{
    public static class SqlConnectionHelper
    {
        public static SqlConnection CreateRalvolioSqlConnection(string filePathSQLiteDatabase)
        {
            // Registers the native SQLite provider before the first SqliteConnection is created.
            SQLitePCL.Batteries.Init();
            var dbConnection = new SqliteConnection("Data Source=" + filePathSQLiteDatabase);
            return new SqlConnection(dbConnection, new SQLiteFactory(), new DefaultDbEntryFormatter());
        }
        public static SqlConnection CreateRalvolioSqlConnectionForInMemoryCsv(Dictionary<string, string> csvFilePathsToTableNames, CultureInfo culture)
        {
            SQLitePCL.Batteries.Init();
            // The in-memory database lasts only while this connection stays open, so it is opened
            // here and handed over open with its tables filled.
            var dbConnection = new SqliteConnection("MODE=Memory");
            try
            {
                dbConnection.Open();
                foreach (var item in csvFilePathsToTableNames)
                {
                    using (var reader = new StreamReader(item.Key))
                    using (var csv = new CsvHelper.CsvReader(reader, culture, false))
                    {
                        // The first Read positions the reader on line one, which ReadHeader then
                        // takes as the column names.
                        csv.Read();
                        csv.ReadHeader();

                        // A header of a,b"c becomes "a","b""c". Columns have no declared type.
                        var header = string.Join(",", Array.ConvertAll(csv.HeaderRecord ?? Array.Empty<string>(), QuoteIdentifier));
                        var createTableQuery = $"CREATE TABLE {item.Value} ({header})";

                        var command = dbConnection.CreateCommand();
                        command.CommandText = createTableQuery;
                        command.ExecuteNonQuery();

                        while (csv.Read())
                        {
                            var insertCommand = dbConnection.CreateCommand();
                            var values = csv.Parser.Record ?? Array.Empty<string>();
                            // An empty record still gets one empty value so that VALUES () is
                            // never empty. A mismatch with the column count makes SQLite throw.
                            if (values.Length == 0)
                            {
                                values = new[] { string.Empty };
                            }
                            var parameterNames = new string[values.Length];
                            for (var i = 0; i < values.Length; i++)
                            {
                                // A row x,y binds $p0 and $p1 and produces VALUES ($p0,$p1).
                                parameterNames[i] = "$p" + i.ToString(CultureInfo.InvariantCulture);
                                // Null fields are stored as empty strings, so every value is
                                // inserted as text.
                                insertCommand.Parameters.AddWithValue(parameterNames[i], values[i] ?? string.Empty);
                            }
                            var placeholders = string.Join(",", parameterNames);
                            insertCommand.CommandText = $"INSERT INTO {item.Value} VALUES ({placeholders})";
                            insertCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Every load failure surfaces as SqlConnectionException, with the original kept as
                // the inner exception; the in-memory database is released first.
                dbConnection.Dispose();
                throw new SqlConnectionException(e.Message, e);
            }
            return new SqlConnection(dbConnection, new SQLiteFactory(), new DefaultDbEntryFormatter());
        }

        private static string QuoteIdentifier(string name)
        {
            // Embedded quotes are doubled, and a null name becomes the empty identifier "".
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
