/*
 * Server settings root combining SQL connection info, environment info and a Settings object
 * holding the flag that disables support access.
 */
namespace Ralvolio.Common
{
    public class Settings
    {
        public bool DisableRalvolioSupportAccess { get; set; }
    }
    public class RalvolioServerSettings
    {
        public RalvolioSqlConnectionInfo SqlConnectionInfo { get; set; }
        public RalvolioEnvironmentInfo Environment { get; set; }
        public Settings Settings { get; set; }
    }
}
