/*
 * Holds one student's photo bytes and pixel size, keyed by school and student IDs.
 */
namespace ParentApp.Core.Models.Environment;

public class QUALEDORStudentPhoto
{
    public int SchoolID { get; set; }
    public int StudentID { get; set; }

    public byte[] StudentPhoto { get; set; }

    public int StudentPhotoHeight { get; set; }

    public int StudentPhotoWidth { get; set; }
}
