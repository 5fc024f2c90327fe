/*
 * Carries one homework entry for a student, with its dates, score, submission state, comments and
 * resource text.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedHomeworkDTO
{
    public int HomeworkID { get; set; }
    /// <summary>
    /// Matches the CollectionID of an ExtendedHomeworkCollectionDTO row, which ties this homework
    /// to its collection.
    /// </summary>
    public int CollectionID { get; set; }
    public string CollectionDescription { get; set; }
    public string HomeworkTitle { get; set; }
    public string HomeworkDescription { get; set; }
    public DateTime AvailableFrom { get; set; }
    public DateTime DueDate { get; set; }
    /// <summary>
    /// Nullable, so a homework with no score holds null rather than zero.
    /// </summary>
    public decimal? Score { get; set; }
    /// <summary>
    /// Both submission and review flags are ints rather than bools, so callers compare them against
    /// numbers.
    /// </summary>
    public int IsHomeworkSubmitted { get; set; }
    public int IsHomeworkReviewedByTeacher { get; set; }
    public bool ShowTeacherReviewedIndicator { get; set; }
    public string HomeworkResources { get; set; }
    public string HomeworkResourceLinks { get; set; }
    public string StudentComment { get; set; }
    public string TeacherComment { get; set; }
    public string SubmissionFileName { get; set; }
    public string AssignedBy { get; set; }
}
