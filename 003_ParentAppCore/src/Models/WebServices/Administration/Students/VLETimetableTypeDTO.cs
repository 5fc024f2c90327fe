/*
 * Names three timetable kinds with fixed values 1 to 3, so default 0 matches none.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students
{
    public enum VLETimetableTypeDTO
    {
        Student = 1,
        Teacher = 2,
        Group = 3
    }
}
