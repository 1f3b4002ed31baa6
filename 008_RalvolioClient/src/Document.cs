/*
 * Data types exchanged with the server: a named file held fully in memory, a generic response
 * envelope, and allowance dimensions grouped per edge, surface and board.
 */
using System.IO;
using System.Text.Json.Serialization;
using Ralvolio.Client.Translations;

namespace Ralvolio.Client {
    public class Document {
        public string FileName { get; }
        public byte[] Content { get; }

        /// <summary>
        /// System.Text.Json uses this constructor when deserializing, matching the parameters to
        /// FileName and Content by name.
        /// </summary>
        [JsonConstructor]
        public Document(string fileName, byte[] content) {
            this.FileName = fileName;
            this.Content = content;
        }
        
        /// <summary>
        /// Reads the whole file into memory and keeps only the name part of the path.
        /// </summary>
        public Document(string filePath) {
            this.Content = File.ReadAllBytes(filePath);
            this.FileName = Path.GetFileName(filePath);
        }
        
        /// <summary>
        /// The argument is a directory, not a file path: it is created if missing, and the content
        /// is written there under FileName, replacing any existing file.
        /// </summary>
        public void Save(string filePath) {
            _ = Directory.CreateDirectory(filePath);
            File.WriteAllBytes(Path.Combine(filePath, this.FileName), this.Content);
        }
    }
    
    public class GeneralServerResponse {
        public int HttpStatusCode { get; set; }
        public object ResponseContent { get; set; }
        public string ContentType { get; set; }
        public string ContentDispositionFileName { get; set; }
    }

    public struct AllowanceDimension
    {
        public float? Length { get; set; }
        public float? Width { get; set; }
        public float? Thickness { get; set; }
    }

    public struct AllowanceGroup
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public AllowanceDimension Edge { get; set; }
        public AllowanceDimension Surface { get; set; }
        public AllowanceDimension Board { get; set; }
    }
}
