/*
 * Checks the in-memory metadata model and the numeric type-code mapping without a database, then
 * shows that loading metadata from the SQLite test file fails. MetaInfo holds MetaTables, and each
 * MetaTable holds MetaColumns built from ColumnInfo. A lookup by name either returns the stored
 * object or throws MetaInfoException.
 */
using Ralvolio.Core.DataAccess;
using Ralvolio.SQLite;

namespace Ralvolio.Core.DataAccess.Tests
{
    public class MetaTests
    {
        static readonly Dictionary<Language, string> Labels = new() { [Language.eGerman] = "Artikel", [Language.eEnglish] = "Article" };

        /// <summary>
        /// Builds a column with the shared labels and fixed size and flags; only the name and the
        /// numeric type code vary between calls.
        /// </summary>
        static MetaColumn Column(string name, int type = 12) => new MetaColumn(new ColumnInfo(name, Labels, type, 50, false, true, false));

        [Fact]
        public void MetaInfoLooksUpTablesAndColumnsAndRejectsBadOnes()
        {
            var table = new MetaTable(new TableInfo("ARTICLES", null, Labels), new List<MetaColumn> { Column("ID", 4), Column("NAME") });
            var info = new MetaInfo(new List<MetaTable> { table });

            Assert.Same(table, info.GetTable("ARTICLES"));
            Assert.Equal("Article", info.GetTableInfo("ARTICLES").Labels[Language.eEnglish]);
            // The numeric code 4 given to ID comes back as ColumnType.eInt.
            Assert.Equal(ColumnType.eInt, info.GetTable("ARTICLES").GetColumnInfo("ID").Type);
            // Columns are returned in the order they were passed in.
            Assert.Equal(new[] { "ID", "NAME" }, table.GetAllColumnInfo().Select(c => c.ColumnName));
            Assert.Single(info.GetAllTableInfo());

            // Every malformed input is refused at construction or lookup: an unknown table or
            // column, an empty table list, a repeated table, a table without columns, repeated
            // column names, a table name with a leading space, null labels and an empty column
            // name.
            Assert.Throws<MetaInfoException>(() => info.GetTable("ORDERS"));
            Assert.Throws<MetaInfoException>(() => table.GetColumn("PRICE"));
            Assert.Throws<MetaInfoException>(() => new MetaInfo(new List<MetaTable>()));
            Assert.Throws<MetaInfoException>(() => new MetaInfo(new List<MetaTable> { table, table }));
            Assert.Throws<MetaInfoException>(() => new MetaTable(new TableInfo("T", null, Labels), new List<MetaColumn>()));
            Assert.Throws<MetaInfoException>(() => new MetaTable(new TableInfo("T", null, Labels), new List<MetaColumn> { Column("A"), Column("A") }));
            Assert.Throws<MetaInfoException>(() => new TableInfo(" T", null, Labels));
            Assert.Throws<MetaInfoException>(() => new TableInfo("T", null, null));
            Assert.Throws<MetaInfoException>(() => Column(""));
            Assert.Throws<MetaInfoException>(() => new ColumnInfo("A", null, ColumnType.eInt, 4, true, false, true));
        }

        [Fact]
        public void ColumnTypeCodesMapToCategoriesAndNames()
        {
            // Several codes fold into one category, as both -5 and the 4 above give eInt; a code
            // with no mapping, here 8, yields eUnknown.
            Assert.Equal(ColumnType.eInt, ColumnTypeConverter.FromInt(-5));
            Assert.Equal(ColumnType.eDateTimeOffset, ColumnTypeConverter.FromInt(-155));
            Assert.Equal(ColumnType.eImage, ColumnTypeConverter.FromInt(-4));
            Assert.Equal(ColumnType.eUnknown, ColumnTypeConverter.FromInt(8));
            Assert.Equal("Varchar", new ColumnInfo("A", Labels, -9, 1, false, false, false).TypeName);
            Assert.Equal("Unknown", ColumnTypeConverter.ToString(ColumnType.eUnknown));
        }

        [Fact]
        public void LoadingUsesPivotWhichSQLiteLacks()
        {
            using var database = new Database();
            // The loader gets its own connection to the same file; the load is expected to fail,
            // with the failure surfacing as MetaInfoException rather than a provider exception.
            using var loader = new MetaLoader(SqlConnectionHelper.CreateRalvolioSqlConnection(database.FilePath));
            Assert.Throws<MetaInfoException>(() => loader.LoadAllMetaTables());
        }
    }
}
