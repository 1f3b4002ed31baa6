namespace Ralvolio.Common
{
    /// <summary>
    /// SQL connection section of the server settings; it binds independently of the other sections.
    /// </summary>
    public class RalvolioSqlConnectionInfo
    {
    }
}
