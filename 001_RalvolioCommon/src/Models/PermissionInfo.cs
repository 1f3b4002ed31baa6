/*
 * Two independent flags that switch user and report permission checks.
 */
namespace Ralvolio.Common.Models
{
    public class PermissionInfo
    {
        public bool IsUserPermissionCheckActive { get; set; }
        public bool IsReportPermissionCheckActive { get; set; }
    }
}
