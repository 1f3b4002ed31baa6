/*
 * Declares per-user permission queries: program-level and table-level checks by permission number,
 * switches telling whether checks are active, and a user's permission list.
 */
using System.Collections.Generic;

namespace Ralvolio.Core.DataAccess
{
    public interface IPermission
    {
        bool HasProgramPermission(string programName, int permissionNumber, string userName);

        bool HasTablePermission(string programName, int permissionNumber, string userName);

        bool IsPermissionCheckActive();
        bool IsReportPermissionCheckActive();
        IEnumerable<string> GetPermissions(string userName);
    }
}
