/*
 * Runs one query and prints the result as tab-separated lines, with a header of field names first.
 * The query runs against a SQLite database file, or against a CSV file loaded into memory as a
 * table. In both forms the query is the last argument.
 */
using System.Globalization;
using Ralvolio.Core.DataAccess;
using Ralvolio.SQLite;

namespace Examples
{
    /// <summary>
    /// sqlite &lt;database-file&gt; "&lt;query&gt;" | sqlite csv &lt;file.csv&gt; &lt;table&gt; "&lt;query&gt;"
    /// </summary>
    static class SQLiteExample
    {
        public static int Run(string[] args)
        {
            IDbConnectionFactory factory;
            if (args.Length == 4 && args[0] == "csv")
            {
                // The dictionary maps the CSV file to the table name that the query uses, and the
                // file is read with the invariant culture.
                factory = new SQLiteConnectionFactoryForInMemoryCsv(new Dictionary<string, string> { [args[1]] = args[2] }, CultureInfo.InvariantCulture);
            }
            else if (args.Length == 2)
            {
                factory = new SQLiteConnectionFactory(args[0]);
                // A new database file starts from the shipped schema.
                if (!File.Exists(args[0]))
                {
                    // This connection is disposed at the end of the if block, before the Reader
                    // below is made.
                    using var connection = factory.CreateDbConnection(false);
                    connection.CreateCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RalvolioSchema.sql"))).ExecuteNonQuery();
                }
            }
            else
            {
                Console.Error.WriteLine("usage: sqlite <database-file> \"<query>\" | sqlite csv <file.csv> <table> \"<query>\"");
                return 2;
            }

            using var reader = new Reader(new OwningConnectionScopeProvider(factory));
            reader.Execute(args[^1]);
            var columns = Enumerable.Range(0, reader.GetFieldCount());
            Console.WriteLine(string.Join("\t", columns.Select(reader.GetFieldName)));
            // IsEOF is checked before each row, so an empty result prints only the header.
            for (; !reader.IsEOF(); reader.MoveNext())
            {
                Console.WriteLine(string.Join("\t", columns.Select(reader.ReadField)));
            }
            return 0;
        }
    }
}
