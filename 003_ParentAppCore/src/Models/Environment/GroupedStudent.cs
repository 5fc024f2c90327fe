/*
 * These models describe a student picker grouped by school. Each GroupedStudentCollection is an
 * observable list of students labelled with a school id and name. Each student carries its own
 * list of contact profiles, and both types map a selection flag to one of two image file names.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace ParentApp.Core.Models.Environment;

public class GroupedStudentCollection : ObservableCollection<GroupedStudent> {
    
    public GroupedStudentCollection(string schoolId, string schoolName) {
        SchoolId = schoolId;
        SchoolName = schoolName;
    }
    
    public string SchoolId { get; }
    public string SchoolName { get; }
}

public class GroupedStudent
{
    public GroupedStudent(int studentId, string studentName, byte[] studentImage, bool isSelectedStudent)
    {
        StudentId = studentId;
        StudentName = studentName;
        StudentImage = studentImage;
        IsSelectedStudent = isSelectedStudent;
        // Contacts starts empty and has no setter, so callers fill it by adding to this list and
        // never replace it.
        Contacts = new List<GroupedStudentContact>();
    }
    
    public int StudentId { get; }
    public string StudentName { get; }
    public byte[] StudentImage { get; }
    public bool IsSelectedStudent { get; set; }
    
    /// <summary>
    /// This is worked out on each read from IsSelectedStudent, so after that flag changes it
    /// returns the other file name.
    /// </summary>
    public string IsSelectedImage
    {
        get
        {
            if(IsSelectedStudent)
                return "arrow_checked.png";
            return "arrow_unchecked.png";
        }
    }
    
    public bool RequiresProfileSwitch { get; set; }
    
    public List<GroupedStudentContact> Contacts { get; }
}

public class GroupedStudentContact {
    public GroupedStudentContact(string fullName, string nameSurname, string schoolId, int contactId, string contactEMail){
		FullName = fullName;
		NameSurname = nameSurname;
		SchoolId = schoolId;
		ContactId = contactId;
		ContactEMail = contactEMail;
	}
	
	public string FullName { get; }
	public string NameSurname { get; }
	public string SchoolId { get; }
	public int ContactId { get; }
	public string ContactEMail { get; }
    public bool IsSelectedStudent { get; }

    /// <summary>
    /// This type's IsSelectedStudent has neither a setter nor a constructor parameter, so it keeps
    /// its default of false.
    /// </summary>
    public string IsSelectedImage
    {
        get
        {
            if (IsSelectedStudent)
                return "arrow_checked.png";
            return "arrow_unchecked.png";
        }
    }
}
