/*
 * Converts TimeZoneInfo to and from a JSON string in the runtime's serialized time-zone format, so
 * a zone's full rule data travels inside the string itself.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Ralvolio.Common.Models.CustomJsonConverters
{
    public class JsonStringTimeZoneInfoConverter : JsonConverter<TimeZoneInfo>
    {
        public override TimeZoneInfo? Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            var timeZoneInfoString = reader.GetString();

            // A JSON null token reads as null, giving a null TimeZoneInfo instead of an exception.
            if (timeZoneInfoString == null) return null;

            return TimeZoneInfo.FromSerializedString(timeZoneInfoString);
        }

        public override void Write(
            Utf8JsonWriter writer,
            TimeZoneInfo value,
            JsonSerializerOptions options)
        {
            writer.WriteStringValue(value?.ToSerializedString());
        }
    }
}
