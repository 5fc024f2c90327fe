/*
 * Carries one quiz entry for a student, with its dates, collection, scores, submission state and
 * resource text.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedQuizDTO
{
    public int QuizID { get; set; }
    public string QuizTitle { get; set; }
    public string QuizDescription { get; set; }
    public DateTime AvailableFrom { get; set; }
    public DateTime DueDate { get; set; }
    public int CollectionID { get; set; }
    public string CollectionDescription { get; set; }
    /// <summary>
    /// MaximumScore and Score are non-nullable decimals, unlike the homework score.
    /// </summary>
    public decimal MaximumScore { get; set; }
    public decimal Score { get; set; }
    /// <summary>
    /// Submission state is an int flag rather than a bool, as in the homework model.
    /// </summary>
    public int IsQuizSubmitted { get; set; }
    public bool ShowTeacherReviewedIndicator { get; set; }
    public string QuizResources { get; set; }
    public string AssignedBy { get; set; }
}
