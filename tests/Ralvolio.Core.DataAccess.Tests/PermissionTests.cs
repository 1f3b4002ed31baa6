/*
 * Exercises Permission against seeded user, group and program rows, turning the checks on and off
 * through SYS_REGISTRY entries under SYS_PERMS. Each test gets a fresh database because xUnit
 * builds a new class instance per test, and Dispose deletes that database.
 */
using Ralvolio.Core.DataAccess;

namespace Ralvolio.Core.DataAccess.Tests
{
    public class PermissionTests : IDisposable
    {
        readonly Database m_Database = new Database();
        readonly Permission m_Permission;

        public PermissionTests()
        {
            // User 1 holds value 3 on item 10 directly, while user 2 reaches item 11 only through
            // group 50 with value 2. Item 10 is marked 'P' and item 11 'D', and that mark decides
            // whether the program check or the table check can match it.
            m_Database.Run(@"
                INSERT INTO SYS_USER VALUES (1, 'anna'), (2, 'bob');
                INSERT INTO SYS_PROG VALUES (10, 'P', 'Orders'), (11, 'D', 'ARTICLES');
                INSERT INTO SYS_USER_PERMS VALUES (1, 10, 3);
                INSERT INTO SYS_USER_GROUP VALUES (2, 50);
                INSERT INTO SYS_GROUP_PERMS VALUES (50, 11, 2);");
            m_Permission = new Permission(m_Database.Provider);
        }

        public void Dispose() => m_Database.Dispose();

        /// <summary>
        /// Upserts one flag after Permission was built; the asserts after each switch show that the
        /// flag is read again on every call.
        /// </summary>
        void Switch(string key, string value) => m_Database.Run("INSERT OR REPLACE INTO SYS_REGISTRY VALUES ('SYS_PERMS', @Key, @Value)",
            new Dictionary<string, object> { ["@Key"] = key, ["@Value"] = value });

        [Fact]
        public void ChecksGrantThroughUserAndGroupPermissions()
        {
            Switch("CHECK", "1");
            Assert.True(m_Permission.IsPermissionCheckActive());
            Assert.False(m_Permission.IsReportPermissionCheckActive());

            Assert.True(m_Permission.HasProgramPermission("Orders", 3, "anna"));
            // The stored value 3 does not satisfy a request for 4.
            Assert.False(m_Permission.HasProgramPermission("Orders", 4, "anna"));
            // The same name and value fail the table check because item 10 is a 'P' row; the
            // mirror case with the 'D' row follows.
            Assert.False(m_Permission.HasTablePermission("Orders", 3, "anna"));
            Assert.True(m_Permission.HasTablePermission("ARTICLES", 2, "bob"));
            Assert.False(m_Permission.HasProgramPermission("ARTICLES", 2, "bob"));
            Assert.False(m_Permission.HasTablePermission("ARTICLES", 2, "anna"));
            Assert.False(m_Permission.HasProgramPermission("Orders", 3, "nobody"));
            Assert.False(m_Permission.HasProgramPermission("", 3, "anna"));
            Assert.Empty(m_Permission.GetPermissions("nobody"));
        }

        [Fact]
        public void SwitchedOffChecksAllowEverything()
        {
            // With no CHECK row at all, the check counts as inactive.
            Assert.False(m_Permission.IsPermissionCheckActive());
            Switch("CHECK", "0");
            Switch("CHECKREPORTPERMS", "1");
            Assert.False(m_Permission.IsPermissionCheckActive());
            Assert.True(m_Permission.IsReportPermissionCheckActive());
            // While checking is off, any user, value or name, even an empty one, is granted.
            Assert.True(m_Permission.HasProgramPermission("Orders", 9, "nobody"));
            Assert.True(m_Permission.HasTablePermission("", 9, "anna"));
        }
    }
}
