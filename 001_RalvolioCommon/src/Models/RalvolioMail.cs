/*
 * Describes an outgoing mail message with three recipient lists, a subject, a body whose format
 * ContentType names, and optional attachments held as raw bytes.
 */
using System.Text.Json.Serialization;

namespace Ralvolio.Common.Models
{
    /// <summary>
    /// Serialized by name on RalvolioMail, so renaming a member changes the JSON it reads and
    /// writes.
    /// </summary>
    public enum ContentType
    {
        ePlainText,
        eHtml
    }
    public class EmailAddress
    {
        /// <summary>
        /// The null! initializers only silence nullable warnings; these members still hold null
        /// until something assigns them.
        /// </summary>
        public string Address { get; set; } = null!;
        public string Name { get; set; } = null!;
    }
    public class Document
    {
        public string Filename { get; set; } = null!;
        /// <summary>
        /// System.Text.Json writes a byte array as a base64 string and reads it back the same way.
        /// </summary>
        public byte[] Content { get; set; } = null!;
    }
    public class RalvolioMail
    {
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public ContentType ContentType { get; set; }
        public List<EmailAddress> ToRecipients { get; set; } = null!;
        public List<EmailAddress> CcRecipients { get; set; } = null!;
        public List<EmailAddress> BccRecipients { get; set; } = null!;
        public string Subject { get; set; } = null!;
        public string Body { get; set; } = null!;
        public List<Document>? Attachments { get; set; }
    }
}
