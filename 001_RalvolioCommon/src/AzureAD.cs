namespace Ralvolio.Common
{
    /// <summary>
    /// Azure AD section of the server info; it binds independently of the other sections.
    /// </summary>
    public class AzureAD
    {
    }
}
