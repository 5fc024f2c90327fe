using System.ComponentModel;

namespace ParentApp.Core.Models.WebServices.QUALEDOR;

public partial class TeacherDTO
{
    /// <summary>
    /// The Id Of The Teacher
    /// </summary>
    public int TeacherID { get; set; }
    /// <summary>
    /// The Family Name Of The Teacher Or (First Name + Last Name)
    /// </summary>
    public string TeacherName { get; set; }
    /// <summary>
    /// The First Name Of The Teacher
    /// </summary>
    public string FirstName
    {
        get
        {
            // Throws if TeacherName is null. Returns the second space-separated word, so "Lee Ann"
            // gives "Ann"; a single word returns the whole name.
            var data = TeacherName.Split(' ');
            return data.Length > 1 ? data[1] : TeacherName;
        }
    }
}

public partial class TeacherDTO : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;
}
