/*
 * Wraps one string so it serializes as an object, not a bare string.
 */
namespace Ralvolio.Common.Models
{
    public class NotificationSecret
    {
        public string Value { get; set; }
    }
}
