/*
 * Groups assembly details with SQL connection and Azure AD settings into one result.
 */
namespace Ralvolio.Common.Models
{
    public class ServerInfoResult
    {
        public AssemblyInfo AssemblyInfo { get; set; }
        public RalvolioSqlConnectionInfo RalvolioSqlSettings { get; set; }
        public AzureAD AzureAdSettings { get; set; }
    }
}
