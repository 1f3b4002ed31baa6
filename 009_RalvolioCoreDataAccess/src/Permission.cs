/*
 * Answers permission questions against the SYS_ tables. It reads from SYS_REGISTRY whether
 * checking is on, finds a user's id by name, tells whether a user holds a numbered permission on a
 * program or table directly or through a group, and lists all of a user's permissions. Each query
 * opens and disposes its own connection scope from the provider and asks for no uncommitted reads,
 * so one HasProgramPermission call can run up to three queries on three scopes. Database errors
 * are rethrown as PermissionException with the original message.
 */
using System;
using System.Collections.Generic;

namespace Ralvolio.Core.DataAccess;

public class Permission : IPermission
{
    private readonly IConnectionScopeProvider m_ConnectionScopeProvider;

    /// <summary>
    /// The provider decides whether each scope opens a new connection or reuses a shared one.
    /// </summary>
    public Permission(IConnectionScopeProvider sqlConnectionScopeProvider)
    {
        m_ConnectionScopeProvider = sqlConnectionScopeProvider ??
                                    throw new ArgumentNullException("sqlConnectionScopeProvider");
    }

    public bool IsPermissionCheckActive()
    {
        return IsCheckActive("CHECK");
    }

    public bool IsReportPermissionCheckActive()
    {
        return IsCheckActive("CHECKREPORTPERMS");
    }

    /// <summary>
    /// Reads REG_VALUE for the key under chapter SYS_PERMS and treats any non-zero number as
    /// active. With no matching row, ExecuteScalar returns null and Convert.ToInt32 turns it into
    /// 0, so a missing key counts as inactive. A value that is not numeric throws and is rethrown
    /// as PermissionException.
    /// </summary>
    private bool IsCheckActive(string regKey)
    {
        var query = @"
                    SELECT 
                        REG_VALUE 
                    FROM 
                        SYS_REGISTRY 
                    WHERE 
                        REG_CHAPTER='SYS_PERMS' 
                        AND REG_KEY=@RegKey
                    ";

        // The keys passed in are the fixed strings CHECK and CHECKREPORTPERMS from the two public
        // check methods.
        var parameters = new Dictionary<string, object>{{ "@RegKey", regKey }};
        using var scope = m_ConnectionScopeProvider.CreateConnectionScope(false);
        using var command = scope.Connection.CreateCommand(query, parameters);
        try
        {
            return Convert.ToInt32(command.ExecuteScalar()) != 0;
        }
        catch (System.Exception exception)
        {
            throw new PermissionException(exception.Message, exception);
        }
    }

    /// <summary>
    /// When checking is inactive, every request is granted before the user is looked up. Otherwise
    /// an empty program name or an unknown user (id 0) is refused, and HasPermission with type 'P'
    /// decides the rest.
    /// </summary>
    public bool HasProgramPermission(string programName, int permissionNumber, string userName)
    {
        if (!IsPermissionCheckActive())
        {
            return true;
        }

        var userId = GetUserId(userName);
        if (string.IsNullOrEmpty(programName) || userId == 0)
        {
            return false;
        }

        return HasPermission(programName, 'P', permissionNumber, userId);
    }

    /// <summary>
    /// Same flow as HasProgramPermission, but the name is matched against SYS_PROG entries of type
    /// 'D'.
    /// </summary>
    public bool HasTablePermission(string tableName, int permissionNumber, string userName)
    {
        if (!IsPermissionCheckActive())
        {
            return true;
        }

        var userId = GetUserId(userName);
        if (string.IsNullOrEmpty(tableName) || userId == 0)
        {
            return false;
        }

        return HasPermission(tableName, 'D', permissionNumber, userId);
    }

    /// <summary>
    /// Returns 0 when no user has that name, because ExecuteScalar yields null and Convert.ToInt32
    /// maps null to 0; callers take 0 to mean an unknown user.
    /// </summary>
    private int GetUserId(string userName)
    {
        const string query = @"
                            SELECT 
                                USR_ID 
                            FROM 
                                SYS_USER 
                            WHERE 
                                USR_NAME = @UserName
                            ";

        var parameters = new Dictionary<string, object>{{ "UserName", userName }};
        using var scope = m_ConnectionScopeProvider.CreateConnectionScope(false);
        using var command = scope.Connection.CreateCommand(query, parameters);
        try
        {
            return Convert.ToInt32(command.ExecuteScalar());
        }
        catch (System.Exception exception)
        {
            throw new PermissionException(exception.Message, exception);
        }
    }

    /// <summary>
    /// Counts matching rows from the user's own permissions and from the permissions of every group
    /// the user belongs to, with UNION ALL keeping both. A count above zero from either source
    /// grants the permission. programName also carries table names when type is 'D'.
    /// </summary>
    private bool HasPermission(string programName, char type, int permissionNumber, int userId)
    {
        const string query = @"
                            SELECT 
                                COUNT(*) 
                            FROM 
                                (
                                    SELECT 
                                        1 AS USER_PERM 
                                    FROM 
                                        SYS_USER_PERMS 
                                        INNER JOIN SYS_PROG ON SYS_USER_PERMS.PRG_ID = SYS_PROG.PRG_ID 
                                    WHERE 
                                        PRG_TYPE = @Type 
                                        AND PRG_NAME = @ProgramName 
                                        AND PRG_PERM_ID = @PermissionNumber 
                                        AND USR_ID = @UserId 
                                    UNION ALL 
                                    SELECT 
                                        1 AS GROUP_PERM 
                                    FROM 
                                        SYS_USER_GROUP 
                                        INNER JOIN SYS_GROUP_PERMS ON SYS_USER_GROUP.GRP_ID = SYS_GROUP_PERMS.GRP_ID 
                                        INNER JOIN SYS_PROG ON SYS_GROUP_PERMS.PRG_ID = SYS_PROG.PRG_ID 
                                    WHERE 
                                        PRG_TYPE = @Type 
                                        AND PRG_NAME = @ProgramName 
                                        AND PRG_PERM_ID = @PermissionNumber 
                                        AND USR_ID = @UserId
                                ) AS PERMS
                            ";

        var parameters = new Dictionary<string, object>
                         {
                             { "@Type", type },
                             { "@ProgramName", programName },
                             { "@PermissionNumber", permissionNumber },
                             { "@UserId", userId }
                         };

        using var scope = m_ConnectionScopeProvider.CreateConnectionScope(false);
        using var command = scope.Connection.CreateCommand(query, parameters);
        try
        {
            return Convert.ToInt32(command.ExecuteScalar()) != 0;
        }
        catch (System.Exception exception)
        {
            throw new PermissionException(exception.Message, exception);
        }
    }

    /// <summary>
    /// Collects each permission as type, name and number joined by underscores, e.g. type 'P', name
    /// X and number 3 give "P_X_3". An unknown user yields an empty set without a query. The
    /// HashSet drops entries the user holds both directly and through a group.
    /// </summary>
    public IEnumerable<string> GetPermissions(string userName)
    {
        var permissions = new HashSet<string>();
        var userId = GetUserId(userName);
        if (userId == 0)
        {
            return permissions;
        }

        // The GROUP BY belongs to the second SELECT only and merges entries repeated across the
        // user's groups.
        var query = @"
                            SELECT 
                                SYS_PROG.PRG_TYPE + '_' + 
                                SYS_PROG.PRG_NAME + '_' + 
                                CAST(SYS_USER_PERMS.PRG_PERM_ID AS VARCHAR(10)) 
                            FROM 
                                SYS_USER_PERMS 
                                INNER JOIN SYS_PROG ON SYS_USER_PERMS.PRG_ID = SYS_PROG.PRG_ID 
                            WHERE 
                                USR_ID = @UserId 
                            UNION ALL 
                            SELECT 
                                SYS_PROG.PRG_TYPE + '_' + 
                                SYS_PROG.PRG_NAME + '_' + 
                                CAST(SYS_GROUP_PERMS.PRG_PERM_ID AS VARCHAR(10)) 
                            FROM 
                                SYS_USER_GROUP 
                                INNER JOIN SYS_GROUP_PERMS ON SYS_USER_GROUP.GRP_ID = SYS_GROUP_PERMS.GRP_ID 
                                INNER JOIN SYS_PROG ON SYS_GROUP_PERMS.PRG_ID = SYS_PROG.PRG_ID 
                            WHERE 
                                SYS_USER_GROUP.USR_ID = @UserId 
                            GROUP BY 
                                SYS_PROG.PRG_TYPE, 
                                SYS_PROG.PRG_NAME, 
                                SYS_GROUP_PERMS.PRG_PERM_ID
                            ";

        var parameters = new Dictionary<string, object>{{ "@UserId", userId }};
        using var scope = m_ConnectionScopeProvider.CreateConnectionScope(false);
        using var command = scope.Connection.CreateCommand(query, parameters);
        try
        {
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                permissions.Add(reader.GetString(0));
            }

            return permissions;
        }
        catch (System.Exception exception)
        {
            throw new PermissionException(exception.Message, exception);
        }
    }
}
