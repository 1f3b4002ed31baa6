/*
 * Covers three settings readers over the SQLite file: SysRegistry for section and key pairs,
 * SysParamSerializer for parameters grouped by part, and WebSettings for per-user principal names.
 * Reads succeed. Each write and the server-setting query fail, and each failure is reported as
 * that class's own exception type.
 */
using Ralvolio.Core.DataAccess;

namespace Ralvolio.Core.DataAccess.Tests
{
    public class SettingsTests : IDisposable
    {
        readonly Database m_Database = new Database();

        public void Dispose() => m_Database.Dispose();

        [Fact]
        public void SysRegistryGetsValuesAndItsSqlServerStatementsFail()
        {
            m_Database.Run("INSERT INTO SYS_REGISTRY VALUES ('MAIL', 'HOST', 'smtp.local'), ('MAIL', 'PORT', NULL)");
            var registry = new SysRegistry(m_Database.Provider);
            Assert.Equal("smtp.local", registry.Get("MAIL", "HOST"));
            // A NULL value and a missing key both read as an empty string.
            Assert.Equal("", registry.Get("MAIL", "PORT"));
            Assert.Equal("", registry.Get("MAIL", "USER"));
            Assert.Throws<SysRegistryException>(() => registry.Put("MAIL", "HOST", "other"));
            Assert.Throws<SysRegistryException>(() => registry.Delete("MAIL", "HOST"));
            // The failed Put and Delete left the stored value untouched.
            Assert.Equal("smtp.local", registry.Get("MAIL", "HOST"));
        }

        [Fact]
        public void SysParamsAreGroupedByPartAndSavingIsSqlServerOnly()
        {
            m_Database.Run(@"INSERT INTO SYS_PARAM VALUES ('PRINT', 'COPIES', 'Copies', '1', '2'), ('PRINT', 'DUPLEX', NULL, '0', NULL),
                ('MAIL', 'HOST', 'Host', 'localhost', NULL)");
            var serializer = new SysParamSerializer(m_Database.Provider);

            // The result maps part to name to SysParam; NULL description or override columns come
            // back as empty strings.
            var all = serializer.GetAllSysParams();
            Assert.Equal(new[] { "MAIL", "PRINT" }, all.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "COPIES", "DUPLEX" }, all["PRINT"].Keys.OrderBy(k => k));
            Assert.Equal("2", all["PRINT"]["COPIES"].ParamOverrideValue);
            Assert.Equal("", all["PRINT"]["DUPLEX"].ParamDescription);

            var param = serializer.GetSysParam("MAIL", "HOST").Value;
            Assert.Equal(("Host", "localhost", ""), (param.ParamDescription, param.ParamDefaultValue, param.ParamOverrideValue));
            // A name missing from its part gives null rather than an exception.
            Assert.Null(serializer.GetSysParam("MAIL", "PORT"));
            Assert.Throws<SysParamSerializerException>(() => serializer.SaveSysParam(new SysParam("MAIL", "PORT", "Port", "25", "")));
        }

        [Fact]
        public void WebSettingsGiveThePrincipalNameAndServerSettingsNeedSqlServer()
        {
            m_Database.Run("INSERT INTO META_WEB_USER VALUES ('anna', 'anna@example.com'), ('bob', '  '), ('carl', NULL)");
            var settings = new WebSettings(m_Database.Provider);
            Assert.Equal("anna@example.com", settings.GetMicrosoftPrincipalName("anna"));
            // A name that is only spaces, a NULL name and an unknown user are all rejected, and
            // the last case's message quotes the user name in single quotes.
            Assert.Throws<WebSettingsException>(() => settings.GetMicrosoftPrincipalName("bob"));
            Assert.Throws<WebSettingsException>(() => settings.GetMicrosoftPrincipalName("carl"));
            Assert.Contains("'nobody'", Assert.Throws<WebSettingsException>(() => settings.GetMicrosoftPrincipalName("nobody")).Message);

            var exception = Assert.Throws<WebSettingsException>(() => settings.GetServerSetting("Theme", "Live1"));
            // The server-setting query fails on SQLite, and its SqliteException is kept as the
            // inner exception.
            Assert.IsType<Microsoft.Data.Sqlite.SqliteException>(exception.InnerException);
        }
    }
}
