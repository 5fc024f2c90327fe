/*
 * Request for a student's club preferences held as a single string, plus a day name paired with
 * whether that day is selected.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    public class StudentPreferencesRequestDTO
    {
        public int ClubID { get; set; }
        public int StudentID { get; set; }
        public int ModifiedBy { get; set; }
        public string Preferences { get; set; }
    }
    public class StudentPreferencesDaySelectionDTO
    {
        public string Day { get; set; }
        public bool IsSelected { get; set; }
    }
}
