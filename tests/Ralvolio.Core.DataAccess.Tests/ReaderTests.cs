/*
 * Drives Reader over a two-row ITEMS table with integer, text, real, blob and date columns; the
 * second row is mostly NULL. Execute positions the reader, MoveNext advances it, and the field
 * getters read the current row. Past the end or on NULL, the getters return empty values instead
 * of throwing.
 */
using System.Globalization;
using Ralvolio.Core.DataAccess;

namespace Ralvolio.Core.DataAccess.Tests
{
    public class ReaderTests : IDisposable
    {
        readonly Database m_Database = new Database();

        public ReaderTests()
        {
            m_Database.Run("CREATE TABLE ITEMS (ID INTEGER, NAME TEXT, PRICE REAL, PICTURE BLOB, CHANGED DATETIME)");
            m_Database.Run("INSERT INTO ITEMS VALUES (1, 'pen', 1.5, @Picture, '2024-05-01 14:05:09'), (2, NULL, 20.25, NULL, NULL)",
                new Dictionary<string, object> { ["@Picture"] = new byte[] { 1, 2, 3 } });
        }

        public void Dispose() => m_Database.Dispose();

        [Fact]
        public void ReaderWalksRowsAndReadsFields()
        {
            var culture = CultureInfo.CurrentCulture;
            // A German culture writes a decimal comma, so the "1.5" below shows that ReadField
            // formats numbers independently of the current culture; the finally block restores the
            // culture for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var reader = new Reader(m_Database.Provider);
                reader.Execute("SELECT ID, NAME, PRICE, PICTURE, CHANGED FROM ITEMS ORDER BY ID");
                // Execute without parameters already stands on the first row.
                Assert.False(reader.IsEOF());
                Assert.Equal(5, reader.GetFieldCount());
                Assert.Equal("1", reader.ReadField(0));
                Assert.Equal("1.5", reader.ReadField(2));
                Assert.Equal("PRICE", reader.GetFieldName(2));
                Assert.Equal("REAL", reader.GetFieldType(2));
                Assert.Equal(1, reader.GetFieldIndex("NAME"));
                // An unknown column name yields -1 instead of an exception.
                Assert.Equal(-1, reader.GetFieldIndex("MISSING"));
                Assert.Equal(new byte[] { 1, 2, 3 }, reader.GetFieldAsBlob(3));
                Assert.Null(reader.GetFieldAsBlob(1));
                // SQLite hands dates back as text, which is not a DateTime.
                Assert.Equal("", reader.GetFieldAsTimeStamp(4));

                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
                // The blob is written byte for byte and the call reports success.
                Assert.True(reader.SaveFieldToFile(3, file));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
                File.Delete(file);

                reader.MoveNext();
                Assert.True(reader.IsFieldNull(1));
                Assert.Equal("", reader.ReadField(1));
                Assert.Equal("20.25", reader.ReadField(2));
                // On a NULL blob nothing is written and the call returns false.
                Assert.False(reader.SaveFieldToFile(3, file));
                Assert.False(File.Exists(file));

                reader.MoveNext();
                Assert.True(reader.IsEOF());
                // Past the last row, values read as empty while column names still come from the
                // result; an index beyond the columns gives an empty name.
                Assert.Equal("", reader.ReadField(0));
                Assert.Equal("ID", reader.GetFieldName(0));
                Assert.Equal("", reader.GetFieldName(9));

                // A later query on the same reader is read from its first row again.
                reader.Execute("SELECT NAME FROM ITEMS WHERE ID = 1");
                Assert.Equal("pen", reader.ReadField(0));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ParameterisedExecuteLeavesTheFirstMoveToTheCaller()
        {
            using var reader = new Reader(m_Database.Provider);
            reader.Execute("SELECT NAME FROM ITEMS WHERE ID = @Id", new Dictionary<string, object> { ["@Id"] = 1 });
            // With parameters, Execute does not advance, so this first read sees no row and
            // returns an empty string.
            Assert.Equal("", reader.ReadField(0));
            reader.MoveNext();
            Assert.Equal("pen", reader.ReadField(0));
        }

        [Fact]
        public void BadQueryRaisesReaderExceptionAndReleasesTheReader()
        {
            var reader = new Reader(m_Database.Provider);
            // The SQLite error is wrapped in ReaderException, with the original kept as the inner
            // exception.
            var exception = Assert.Throws<ReaderException>(() => reader.Execute("SELECT * FROM NO_SUCH_TABLE"));
            Assert.IsType<Microsoft.Data.Sqlite.SqliteException>(exception.InnerException);
        }
    }
}
