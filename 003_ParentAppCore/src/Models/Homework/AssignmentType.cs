/*
 * Assignments are homework or quizzes; Homework is zero and the default.
 */
namespace ParentApp.Core.Models.Homework
{
    public enum AssignmentType
    {
        Homework = 0,
        Quiz
    }
}
