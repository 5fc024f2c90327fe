/*
 * Describes one feature module of the parent app. The constants and static fields are the string
 * keys that name each feature. An instance holds one key in Name, plus a display Title, a
 * SortOrder and an Icon image. Nothing in this type ties Name to one of the keys.
 */
using Microsoft.Maui.Controls;

namespace ParentApp.Core.Models.Environment;

/// <summary>
/// ./ParentApp.Core/Models/Environment/AppModule.cs
/// </summary>
public class AppModule
{
    public const string Attendance = "Attendance";
    public const string Behaviour = "Behaviour";
    public const string ExamResults = "ExamResults";
    public const string ExamTimetable = "ExamTimetable";
    public const string Homework = "Homework";
    public const string ParentEvening = "ParentEvening";
    public const string Reports = "Reports";
    public const string Timetable = "Timetable";
    public const string AcademicCalendar = "AcademicCalendar";
    public const string ParentalConsents = "ParentalConsents";
    public const string OnReport = "OnReport";
    public const string ImportantDocuments = "ImportantDocuments";
    public const string Products = "Products";
    public const string Clubs = "Clubs";
    public const string Trips = "Trips";
    public const string WraparoundCareClubs = "WraparoundCareClubs";
    public const string OutstandingPayments = "OutstandingPayments";
    /// <summary>
    /// Unlike the other keys, this value contains spaces, so it does not match its field name;
    /// compare against the constant itself.
    /// </summary>
    public const string DataCollectionForm = "Data Collection Form";
    public const string Options = "Options";
    /// <summary>
    /// From here on, the keys are static readonly fields rather than constants, so they cannot
    /// appear in switch case labels or attribute arguments.
    /// </summary>
    public static readonly string Dinner = "Dinner";
    public static readonly string Exam = "Exam";
    public static readonly string Detention = "Detention";
    public static readonly string Messages = "Messages";
    public static readonly string Announcements = "Announcements";
    public static readonly string Teachers = "Teachers";




    public string Name { get; set; } = default!;
    public string Title { get; set; } = default!;
    public int SortOrder { get; set; } = 0;
    public ImageSource Icon { get; set; } = default!;
         
         
}
