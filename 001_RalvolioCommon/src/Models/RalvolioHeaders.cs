/*
 * Per-request user context: name, admin flag, locale and an optional client timestamp with offset.
 */
namespace Ralvolio.Common.Models
{
    public class RalvolioHeaders
    {
        public string UserName { get; set; }
        public bool IsAdmin { get; set; }
        public string Locale { get; set; }
        public DateTimeOffset? ClientNow { get; set; }
    }
}
