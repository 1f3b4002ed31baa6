/*
 * Tests Repository against SYS_REPOSITORY rows keyed by environment, base key, section, key and
 * user; a final column decides whether an entry counts as active. The repository is built for
 * environment 5. Passing 0 as the environment falls back to that value, while any other number
 * addresses that environment directly.
 */
using Ralvolio.Core.DataAccess;

namespace Ralvolio.Core.DataAccess.Tests
{
    public class RepositoryTests : IDisposable
    {
        readonly Database m_Database = new Database();
        readonly Repository m_Repository;

        public RepositoryTests()
        {
            // Paper exists only as an '__ALL_USERS__' row, and environment 7 repeats the Copies
            // entry so the deletes can be shown to stay inside environment 5.
            m_Database.Run(@"INSERT INTO SYS_REPOSITORY VALUES
                (5, 'App', 'Print', 'Copies', 'anna', 1),
                (5, 'App', 'Print', 'Color', 'anna', 0),
                (5, 'App', 'Print', 'Paper', '__ALL_USERS__', 1),
                (5, 'App', 'Mail', 'Server', 'anna', 1),
                (5, 'Other', 'S', 'K', 'anna', 1),
                (7, 'App', 'Print', 'Copies', 'anna', 1)");
            m_Repository = new Repository(m_Database.Provider, 5);
        }

        public void Dispose() => m_Database.Dispose();

        [Fact]
        public void EntriesAreFoundForTheUserOrAllUsers()
        {
            Assert.True(m_Repository.EntryExists(0, "App", "Print", "Copies", "anna", true));
            Assert.True(m_Repository.EntryIsActive(0, "App", "Print", "Copies", "anna", true));
            Assert.True(m_Repository.EntryExists(0, "App", "Print", "Color", "anna", true));
            // Color has 0 in its last column, so it is found but not active.
            Assert.False(m_Repository.EntryIsActive(0, "App", "Print", "Color", "anna", true));

            // With the last argument false, the '__ALL_USERS__' row answers for any user. With
            // true, only a row for that exact user counts, so the same lookup fails.
            Assert.True(m_Repository.EntryExists(0, "App", "Print", "Paper", "bob", false));
            Assert.True(m_Repository.EntryIsActive(0, "App", "Print", "Paper", "bob", false));
            Assert.False(m_Repository.EntryExists(0, "App", "Print", "Paper", "bob", true));
            Assert.False(m_Repository.EntryIsActive(0, "App", "Print", "Paper", "bob", true));

            // A repository for environment 6 sees nothing when asked with 0, yet an explicit 7
            // still reaches that environment's row.
            Assert.False(new Repository(m_Database.Provider, 6).EntryExists(0, "App", "Print", "Copies", "anna", true));
            Assert.True(new Repository(m_Database.Provider, 6).EntryExists(7, "App", "Print", "Copies", "anna", true));
        }

        [Fact]
        public void DeletesRemoveTheirLevel()
        {
            // Deleting the user's own entry leaves the all-users Paper row, so Paper is still
            // found for that user; DeleteKey then removes the key for every user.
            m_Repository.DeleteEntry(5, "App", "Print", "Paper", "anna");
            Assert.True(m_Repository.EntryExists(5, "App", "Print", "Paper", "anna", false));
            m_Repository.DeleteKey(5, "App", "Print", "Paper");
            Assert.False(m_Repository.EntryExists(5, "App", "Print", "Paper", "anna", false));

            m_Repository.DeleteEntry(5, "App", "Print", "Color", "anna");
            Assert.False(m_Repository.EntryExists(5, "App", "Print", "Color", "anna", true));
            Assert.True(m_Repository.EntryExists(5, "App", "Print", "Copies", "anna", true));

            // Each wider delete clears its own level and nothing beside it: the section delete
            // leaves Mail, the base key delete leaves Other, and the environment delete leaves
            // environment 7.
            m_Repository.DeleteSection(5, "App", "Print");
            Assert.False(m_Repository.EntryExists(5, "App", "Print", "Copies", "anna", true));
            Assert.True(m_Repository.EntryExists(5, "App", "Mail", "Server", "anna", true));

            m_Repository.DeleteBaseKey(5, "App");
            Assert.False(m_Repository.EntryExists(5, "App", "Mail", "Server", "anna", true));
            Assert.True(m_Repository.EntryExists(5, "Other", "S", "K", "anna", true));

            m_Repository.DeleteEnvironment(5);
            Assert.False(m_Repository.EntryExists(5, "Other", "S", "K", "anna", true));
            Assert.True(m_Repository.EntryExists(7, "App", "Print", "Copies", "anna", true));
        }

        [Fact]
        public void SqlServerFunctionsAndProceduresRaiseRepositoryException()
        {
            // Reading and writing values fails on the SQLite file, and every getter and setter
            // reports the failure as RepositoryException.
            Assert.Throws<RepositoryException>(() => m_Repository.GetValueAsString(0, "App", "Print", "Copies", "anna"));
            Assert.Throws<RepositoryException>(() => m_Repository.GetValueAsInt(0, "App", "Print", "Copies", "anna"));
            Assert.Throws<RepositoryException>(() => m_Repository.GetValueAsDouble(0, "App", "Print", "Copies", "anna"));
            Assert.Throws<RepositoryException>(() => m_Repository.GetValueAsBool(0, "App", "Print", "Copies", "anna"));
            Assert.Throws<RepositoryException>(() => m_Repository.SetValueFromString(5, "App", "Print", "Copies", "anna", "2"));
            Assert.Throws<RepositoryException>(() => m_Repository.SetValueFromInt(5, "App", "Print", "Copies", "anna", 2));
            Assert.Throws<RepositoryException>(() => m_Repository.SetValueFromDouble(5, "App", "Print", "Copies", "anna", 2.5));
            Assert.Throws<RepositoryException>(() => m_Repository.SetValueFromBool(5, "App", "Print", "Copies", "anna", true));
        }
    }
}
