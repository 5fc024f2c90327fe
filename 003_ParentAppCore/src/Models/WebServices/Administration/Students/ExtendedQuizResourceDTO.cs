/*
 * Carries one quiz resource file, linked to its quiz through QuizID.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedQuizResourceDTO
{
    public int QuizID { get; set; }
    public int QuizResourceID { get; set; }
    public string ResourceFileName { get; set; }
}
