/*
 * Wraps a student DTO with the contact ID it was loaded for. Id and FullName read straight from
 * the DTO on each access.
 */
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.Models.Environment;

public class Student
{
    public QUALEDORStudentDTO StudentDTO { get; }

    public int Id => StudentDTO.StudentId;
    public int ContactId { get; }

    public string FullName => StudentDTO.PreferredFullName;

    public Student(QUALEDORStudentDTO studentDTO, int contactId)
    {
        StudentDTO = studentDTO;
        ContactId = contactId;
    }
}
