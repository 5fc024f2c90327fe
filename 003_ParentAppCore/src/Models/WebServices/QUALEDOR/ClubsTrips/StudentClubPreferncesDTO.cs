/*
 * Models for a student's club choices. StudentClubPreferencesDTO carries ids, the modifier,
 * preference and removed-preference strings, and one flag per weekday.
 * SaveStudentClubSchedulesRequestDTO carries only the club and both preference strings.
 * ClubSession links a student to a club schedule and a charge by their ids.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    public class StudentClubPreferencesDTO
    {
        public int ClubID { get; set; }
        public int StudentID { get; set; }
        public int ModifiedBy { get; set; }
        public string Preferences { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
        public string RemovedPreferences { get; set; }

    }
    /// <summary>
    /// ClubID is a string here, unlike the int ClubID on StudentClubPreferencesDTO, so an integer
    /// id must be turned into text before it is set.
    /// </summary>
    public class SaveStudentClubSchedulesRequestDTO
    {
        public string ClubID { get; set; }
        public string Preferences { get; set; }
        public string RemovedPreferences { get; set; }
    }
    public class ClubSession
    {
        public int StudentId { get; set; }
        public int ClubScheduleId { get; set; }
        public int ClubChargeId { get; set; }
    }
}
