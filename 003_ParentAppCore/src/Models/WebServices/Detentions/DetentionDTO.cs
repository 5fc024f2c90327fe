/*
 * Describes one detention and derives its start time, length in minutes and an attendance label.
 * Times is expected as a "start - end" string. StartTime and Duration both split it on '-' and
 * throw if Times is null; Duration also needs a second part.
 */
using ParentApp.Core.Extensions;
using System;

namespace ParentApp.Core.Models.WebServices.Detentions
{
    public class DetentionDTO
    {
        public string Name { get; set; }

        public DateTime Date { get; set; }

        public string DetentionType { get; set; }
        public string DetentionTrigger { get; set; }
        public string Session { get; set; }
        public string Attended { get; set; }
        public string Times { get; set; }
        public string Room { get; set; }
        public string Teacher { get; set; }
        public string Subject { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Takes the trimmed text before the first '-', e.g. "15:30 - 16:15" gives "15:30".
        /// </summary>
        public string StartTime { get => Times.Split('-')[0].Trim(); }
        public string Duration { get => GetDuration(); }
        public int SubjectID { get; set; }
        public int DetentionTypeID { get; set; }

        private string GetDuration()
        {
            // Each side is parsed as hours:minutes, and a side that fails to parse stays at zero
            // instead of throwing. For "15:30 - 16:15", end minus start is 45 minutes, returned as
            // "45"; an end before the start gives a negative number.
            TimeSpan.TryParseExact(Times.Split('-')[0].Trim(), @"h\:m", null, out TimeSpan start);
            TimeSpan.TryParseExact(Times.Split('-')[1].Trim(), @"h\:m", null, out TimeSpan end);

            return (end - start).TotalMinutes.ToString();
        }

        public string AttendanceText
        {
            get
            {
                // Null or empty Attended, and any value besides yes or no such as "Cancelled",
                // reads "Not Taken". The match ignores case, unlike the exact "Yes"/"No" match in
                // AttendanceEventDTO's colour getters.
                if (string.IsNullOrEmpty(this.Attended))
                {
                    return "Not Taken";
                }
                else
                {
                    switch (this.Attended.ToLower())
                    {
                        case "no":
                            return "Not Attended";
                        case "yes":
                            return "Present";
                        default:
                            return "Not Taken";
                    }
                }
            }
        }
    }
}
