/*
 * Assignment resources are files or URLs; File is zero and the default.
 */
namespace ParentApp.Core.Models.Homework
{
    public enum AssignmentResourceType
    {
        File = 0,
        Url
    }
}
