namespace Ralvolio.Common.Models
{
    /// <summary>
    /// One invited person or resource of an event and how their presence is needed.
    /// </summary>
    public class RalvolioAttendee
    {
        public EmailAddress EmailAddress { get; set; } = null!;
        public AttendeeType Type { get; set; }
    }

    /// <summary>
    /// Calendar event as the calendar requests send it; the enums travel as their numbers.
    /// </summary>
    public class RalvolioEvent
    {
        public string Subject { get; set; } = null!;
        public string Body { get; set; } = null!;
        public DateTimeOffset Start { get; set; }
        public DateTimeOffset End { get; set; }
        public string? Location { get; set; }
        public Importance Importance { get; set; }
        public BusyStatus ShowAs { get; set; }
        public List<RalvolioAttendee> Attendees { get; set; } = null!;
    }
}
