using Microsoft.Maui.Graphics;

namespace ParentApp.Core.Models.Homework;

         
/// <summary>
/// ./ParentApp.Core/Models/Homework/ExtendedHomeworkPresentation.cs
/// </summary>
public class ExtendedHomeworkPresentation
{
    /// <summary>
    /// Represents the title of the homework extended presentation.
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Represents the name of the collection where homework extended presentation are stored.
    /// </summary>
    public string CollectionName { get; set; }

    /// <summary>
    /// Represents the due date for the homework extended presentation.
    /// </summary>
    public DateTime DueDate { get; set; }

    /// <summary>
    /// Represents the date when the homework extended presentation was assigned.
    /// </summary>
    public DateTime AssignedDate { get; set; }

    /// <summary>
    /// Represents the name of the staff member responsible for the homework extended presentation.
    /// </summary>
    public string StaffName { get; set; }
         
    public string AssignmentType { get; set; }
         
    public string Description { get; set; }
    public string Status { get; set; }

    public string StatusBackgroundColor { get; set; }
    public Color StatusTextColor { get; set; }

    public bool IsHomeworkReviewedByTeacher { get; set; }

    public bool ShowTeacherReviewedIndicator { get; set; }

    public string StudentComment { get; set; }
         
    public string TeacherComment { get; set; }
         
    public string SubmissionFileName { get; set; }
         
    public string Score { get; set; }
         
    public string AssignedBy { get; set; }
         
    /// <summary>
    /// The four teacher-review values below are all computed from IsHomeworkReviewedByTeacher, so
    /// they change together when it is set.
    /// </summary>
    public string TeacherReviewedTitle => IsHomeworkReviewedByTeacher ? "Completed" : "Not Completed";
         
    public string TeacherReviewedIcon => IsHomeworkReviewedByTeacher ? "✓" : "×";
         
    /// <summary>
    /// The colours are hex strings, not Color values, so the view must convert them, unlike
    /// StatusTextColor which is already a Color.
    /// </summary>
    public string TeacherReviewedBackgroundColor => IsHomeworkReviewedByTeacher ? "#FEF3C7" : "#FEE2E2";
         
    public string TeacherReviewedTextColor => IsHomeworkReviewedByTeacher ? "#F59E0B" : "#EF4444";

         
    /// <summary>
    /// The null-forgiving default leaves this null until it is assigned, so readers must assign it
    /// before enumerating.
    /// </summary>
    public ICollection<AssignmentResource> AssignmentResources { get; set; } = default!;
         
         
}

/// <summary>
/// One resource linked to an assignment; AssignmentId and ResourceId together name the pair.
/// </summary>
public class AssignmentResource
{
    public int AssignmentId { get; set; }
    public int ResourceId { get; set; }
    public string ResourceName { get; set; }
    public AssignmentResourceType ResourceType { get; set; }
    public AssignmentType AssignmentType { get; set; }
}              
