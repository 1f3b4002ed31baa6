/*
 * Defines background task models meant for JSON: each task carries an id, file, priority, cron
 * string, active and simultaneous-execution flags, a context and a dictionary of arguments.
 * CustomBackgroundTasks compares two task sets by serializing both to JSON node trees and
 * deep-comparing them, so equality follows the serialized values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Ralvolio.Common.Models
{
    public class BaseBackgroundTasks
    {
        public IEnumerable<BackgroundTask> Tasks { get; set; }
    }

    public class CustomBackgroundTasks : IEquatable<CustomBackgroundTasks?>
    {
        public IEnumerable<BackgroundTask> Tasks { get; set; }
        public bool Equals(CustomBackgroundTasks? other)
        {
            // Null on either side or a count mismatch returns false, so two instances whose Tasks
            // are both null are not equal.
            if (Tasks == null || other == null || other.Tasks == null || Tasks.Count() != other.Tasks.Count()) return false;
            // Arrays deep-compare element by element, so the same tasks in a different order are
            // unequal.
            var thisSerializedObjectNode = JsonSerializer.SerializeToNode(Tasks);
            var otherSerializedObjectNode = JsonSerializer.SerializeToNode(other.Tasks);

            // Overkill, as this involves serialization, but it ignores string comparison challenges if, for example, fields were to be reordered.
            return System.Text.Json.Nodes.JsonNode.DeepEquals(otherSerializedObjectNode, thisSerializedObjectNode);
        }
    }
    public class BackgroundTask
    {
        public string Id { get; set; }
        public string File { get; set; }
        public int Priority { get; set; }
        public string Cron { get; set; }
        public bool IsActive { get; set; }
        public bool AllowSimultaneousExecutionOfIdenticalJobs { get; set; }
        public Context Context { get; set; }
        public Dictionary<string, object> Arguments { get; set; }
    }

    public class Context
    {
        /// <summary>
        /// Lets System.Text.Json fill the get-only properties by matching constructor parameter
        /// names to the property names.
        /// </summary>
        [JsonConstructor]
        public Context(bool? isAdmin, string locale, string userName)
        {
            IsAdmin = isAdmin;
            Locale = locale;
            UserName = userName;
        }
        public bool? IsAdmin { get; }
        public string Locale { get; }
        public string UserName { get; }
    }
}
