/*
 * Read-only job status snapshot whose State is written as its enum name; the JsonConstructor fills
 * the get-only properties.
 */
using System.Text.Json.Serialization;

namespace Ralvolio.Common.Models
{
    public enum State
    {
        eEnqueued = 0,
        eProcessing = 1,
        eSucceeded = 2,
        eFailed = 3,
        /// <summary>
        /// Without an explicit value this takes 4, following eFailed = 3.
        /// </summary>
        eUnknown
    }

    public readonly struct JobStatus {
        public string JobId { get; }
        public DateTime CreatedAt { get; }
        public string Arguments { get; }
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public State State { get; }

        [JsonConstructor]
        public JobStatus(string jobId, DateTime createdAt, string arguments, State state)
        {
            JobId = jobId;
            CreatedAt = createdAt;
            Arguments = arguments;
            State = state;
        }
    }
}
