using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ParentApp.Core.Models.Homework;
/// <summary>
/// Represents a homework assignment.
/// 
/// ./ParentApp.Core/Models/Homework/HomeworkAssignmentModel.cs
/// </summary>
public class HomeworkAssignmentModel
{
    /// <summary>
    /// Gets or sets the school identifier.
    /// </summary>
    public string SchoolID { get; set; } = default!;

    /// <summary>
    /// Gets or sets the name of the school.
    /// </summary>
    public string SchoolName { get; set; } = default!;

    /// <summary>
    /// Gets or sets the unique identifier for the assignment.
    /// </summary>
    public string ID { get; set; } = default!;

    /// <summary>
    /// Gets or sets the name of the assignment.
    /// </summary>
    public string Name { get; set; } = default!;

    /// <summary>
    /// Gets or sets the due date of the assignment.
    /// </summary>
    public string DueDate { get; set; } = default!;

    /// <summary>
    /// Gets or sets the created date of the assignment.
    /// </summary>
    public string CreatedDate { get; set; } = default!;

    /// <summary>
    /// Gets or sets the number of points assigned to the assignment.
    /// </summary>
    public string Points { get; set; } = default!;

    /// <summary>
    /// Gets or sets the status of the assignment.
    /// </summary>
    public string Status { get; set; } = default!;

    /// <summary>
    /// Gets or sets the instructions for the assignment.
    /// </summary>
    public string Instructions { get; set; } = default!;

    /// <summary>
    /// Gets or sets the feedback for the assignment.
    /// </summary>
    public string Feedback { get; set; } = default!;

    /// <summary>
    /// Gets or sets the resources associated with the assignment.
    /// </summary>
    public List<QUALEDORAssignmnetResource> Resources { get; set; } = default!;

    /// <summary>
    /// Gets the created date and time of the assignment as a nullable DateTime value.
    /// </summary>
    /// <returns>The created date and time of the assignment, or null if the parsing fails.</returns>
    public DateTime? CreatedDateTime => DateTime.TryParse(CreatedDate, out var result) ? result : null;

    /// <summary>
    /// Gets the background color associated with the assignment feedback status.
    /// </summary>
    public string StatusBackgroundColor
    {
        get
        {
            // Each status property matches "Reviewed" and "Submitted" exactly and
            // case-sensitively; any other value, including a different case, takes the gray
            // default.
            return Status switch
            {
                _ when Status.Equals("Reviewed") => "#D1FAE5", // Green text on Light green background
                _ when Status.Equals("Submitted") => "#FEF3C7", // Yellow text on Light yellow background
                _ => "#E2E8F0" // Gray text on Light gray background
            };
        }
    }

    /// <summary>
    /// Gets the text color based on the status.
    /// </summary>
    /// <remarks>
    /// This could be used for textual information associated with the status, 
    /// like a label displaying the status.
    /// </remarks>
    public string StatusTextColor
    {
        get
        {
            return Status switch
            {
                _ when Status.Equals("Reviewed") => "#047857", // Green text on Light green background
                _ when Status.Equals("Submitted") => "#B45309", // Yellow text on Light yellow background
                _ => "#334155" // Gray text on Light gray background
            };
        }
    }

    /// <summary>
    /// Gets the status icon based on the status of the homework assignment.
    /// </summary>
    /// <remarks>
    /// The status icon represents the current status of the homework assignment, such as whether it has been reviewed or submitted.
    /// </remarks>
    public FontImageSource StatusIcon
    {
        get
        {
            // A new FontImageSource is built on every read, so a binding that re-reads this gets a
            // fresh object each time.
            return Status switch
            {
                _ when Status.Equals("Reviewed") => new FontImageSource { Glyph = "✓", Color = Color.FromArgb("#10B981"), FontFamily = "Regular", Size = 12 },
                _ when Status.Equals("Submitted") => new FontImageSource { Glyph = "\uE35A", Color = Color.FromArgb("#F59E0B"), FontFamily = "Regular", Size = 12 },
                _ => new FontImageSource { Glyph = "Ø", Color = Color.FromArgb("#334155"), FontFamily = "Regular", Size = 12 }
            };
        }
    }

    /// <summary>
    /// Gets the string representation of the status code.
    /// </summary>
    public string StatusAlignedString
    {
        get
        {
            // The trailing spaces pad the shorter labels so the status text lines up across rows;
            // trimming them would break the alignment.
            return Status switch
            {
                _ when Status.Equals("Reviewed") => "Reviewed ",
                _ when Status.Equals("Submitted") => "Submitted",
                _ => "Created    "
            };
        }
    }

    /// <summary>
    /// Gets the URL for the teacher review status image of the assignment.
    /// </summary>
    public string TeacherReviewStatusImage { get; set; }
}

/// <summary>
/// A file or link attached to an QUALEDOR assignment; IsMicrosoftFile marks resources that are
/// Microsoft files.
/// </summary>
public class QUALEDORAssignmnetResource
{
    public string ID { get; set; } = default!;
    public string Name { get; set; } = default!;
    public string URL { get; set; } = default!;
    public string Link { get; set; } = default!;
    public bool IsMicrosoftFile { get; set; } = default!;
}
