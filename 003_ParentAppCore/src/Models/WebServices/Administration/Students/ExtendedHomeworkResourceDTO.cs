/*
 * Carries one homework resource file, linked to its homework through HomeworkID.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedHomeworkResourceDTO
{
    public int HomeworkID { get; set; }
    public int HomeworkResourceID { get; set; }
    public string ResourceFileName { get; set; }
    public string ResourceType { get; set; }
}
