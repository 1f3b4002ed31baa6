/*
 * Unit tests for the shared model types and JSON converters, run without a server. They cover
 * content equality of CustomBackgroundTasks and the TimeZoneInfo converter. They also check that
 * immutable models are read through their constructors, with enums read and written as names.
 */
using System.Text.Json;
using Ralvolio.Common.Models;
using Ralvolio.Common.Models.CustomJsonConverters;

namespace Ralvolio.Common.Tests
{
    public class ModelsTests
    {
        /// <summary>
        /// Makes one active task per value, with ids task0, task1 and so on; each task holds its
        /// value and the same two-element list in its arguments.
        /// </summary>
        static CustomBackgroundTasks Tasks(params object[] argumentValues) => new CustomBackgroundTasks
        {
            Tasks = argumentValues.Select((value, i) => new BackgroundTask
            {
                Id = "task" + i,
                Cron = "0 * * * *",
                IsActive = true,
                Context = new Context(true, "de-CH", "anna"),
                Arguments = new Dictionary<string, object> { ["value"] = value, ["list"] = new[] { 1, 2 } }
            }).ToList()
        };

        [Fact]
        public void CustomBackgroundTasksCompareByContent()
        {
            Assert.True(Tasks("a", 1).Equals(Tasks("a", 1)));
            Assert.False(Tasks("a", 1).Equals(Tasks("a")));
            Assert.False(Tasks("a", 1).Equals(Tasks("a", 2)));
            Assert.False(Tasks("a").Equals(null));
            // Two instances without a task list do not compare equal, and neither do one with
            // tasks and one without.
            Assert.False(new CustomBackgroundTasks().Equals(new CustomBackgroundTasks()));
            Assert.False(Tasks("a").Equals(new CustomBackgroundTasks()));
        }

        [Fact]
        public void TimeZoneTravelsAsSerializedStringWithItsRules()
        {
            var rule = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(DateTime.MinValue.Date, DateTime.MaxValue.Date, TimeSpan.FromHours(1),
                TimeZoneInfo.TransitionTime.CreateFloatingDateRule(new DateTime(1, 1, 1, 2, 0, 0), 3, 5, DayOfWeek.Sunday),
                TimeZoneInfo.TransitionTime.CreateFloatingDateRule(new DateTime(1, 1, 1, 3, 0, 0), 10, 5, DayOfWeek.Sunday));
            var zone = TimeZoneInfo.CreateCustomTimeZone("Test/Zone", TimeSpan.FromHours(1), "Test", "Test", "Test Summer", new[] { rule });
            // The converter writes the zone as the JSON string of ToSerializedString. Reading it
            // back restores the id, the one rule and its summer time, and JSON null reads as null.
            var options = new JsonSerializerOptions { Converters = { new JsonStringTimeZoneInfoConverter() } };

            string json = JsonSerializer.Serialize(zone, options);
            Assert.Equal(JsonSerializer.Serialize(zone.ToSerializedString()), json);

            var read = JsonSerializer.Deserialize<TimeZoneInfo>(json, options)!;
            Assert.Equal("Test/Zone", read.Id);
            Assert.Single(read.GetAdjustmentRules());
            // July falls between the rule's last Sunday of March and last Sunday of October, so it
            // is daylight time.
            Assert.True(read.IsDaylightSavingTime(new DateTime(2024, 7, 1, 12, 0, 0)));
            Assert.Null(JsonSerializer.Deserialize<TimeZoneInfo>("null", options));
        }

        [Fact]
        public void ImmutableModelsReadThroughJsonConstructorsAndEnumsTravelAsNames()
        {
            // JobStatus is read through its constructor from the JSON property names, and State is
            // read from its name.
            var status = JsonSerializer.Deserialize<JobStatus>(
                "{\"JobId\":\"42\",\"CreatedAt\":\"2024-05-01T10:00:00\",\"Arguments\":\"{}\",\"State\":\"eSucceeded\"}");
            Assert.Equal("42", status.JobId);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), status.CreatedAt);
            Assert.Equal(State.eSucceeded, status.State);
            // Enums are written as their names, as eFailed shows.
            Assert.Contains("\"State\":\"eFailed\"", JsonSerializer.Serialize(new JobStatus("1", DateTime.Now, "", State.eFailed)));

            // IsAdmin may be null in the JSON and stays null.
            var context = JsonSerializer.Deserialize<Context>("{\"IsAdmin\":null,\"Locale\":\"fr\",\"UserName\":\"bob\"}")!;
            Assert.Null(context.IsAdmin);
            Assert.Equal("fr", context.Locale);
            Assert.Equal("bob", context.UserName);

            var mail = new RalvolioMail { ContentType = ContentType.eHtml, ToRecipients = new(), CcRecipients = new(), BccRecipients = new(), Subject = "s", Body = "b" };
            string json = JsonSerializer.Serialize(mail);
            Assert.Contains("\"ContentType\":\"eHtml\"", json);
            Assert.Equal(ContentType.eHtml, JsonSerializer.Deserialize<RalvolioMail>(json)!.ContentType);
        }
    }
}
