/*
 * Carries one on-report record for a student and derives display values from IsLive. From these it
 * builds a status label and chip colours that a MAUI view can bind to directly. The three derived
 * properties read IsLive on each access, so they follow any later change to it.
 */
using Microsoft.Maui.Graphics;

namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class OnReportDTO
{
    public int OnReportStudentID { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string Reason { get; set; }
    public DateTime Date { get; set; }
    public string Period { get; set; }
    public string Class { get; set; }
    public string Subject { get; set; }
    public string Teacher { get; set; }
    public int BehaviourRating { get; set; }
    public string SignedBy { get; set; }
    public int IsLive { get; set; }
    public string AdditionalComment { get; set; }
    public string ConclusiveComment { get; set; }
    public int Duration { get; set; }
    public DateTime PeriodStartDate { get; set; }
    public DateTime PeriodEndDate { get; set; }
    public string TeacherComment { get; set; }

    /// <summary>
    /// Only IsLive equal to 1 gives Active; any other value, such as 0 or 2, gives Past.
    /// </summary>
    public string Status => IsLive == 1 ? "Active" : "Past";
    /// <summary>
    /// Active gets a pale amber background and Past a dark slate one; the text colour below is
    /// chosen to contrast with each.
    /// </summary>
    public Color StatusChipColor => IsLive == 1 ? Color.FromArgb("#FEF3C7") : Color.FromArgb("#334155");
    public Color StatusTextColor => IsLive == 1 ? Color.FromArgb("#B45309") : Colors.White;
}
