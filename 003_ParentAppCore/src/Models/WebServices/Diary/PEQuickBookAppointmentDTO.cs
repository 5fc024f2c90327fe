using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ParentApp.Core.Models.WebServices.Diary;


/// <summary>
/// One free slot offered in a quick parents' evening booking. Every setter raises PropertyChanged
/// only when the stored value actually changes.
/// </summary>
public class PEQuickBookAppointmentDTO : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private DateTime _appointmentDate;
    /// <summary>
    /// Gets or sets the appointment date.
    /// </summary>
    /// <value>The appointment date.</value>
    public DateTime AppointmentDate
    {
        get => _appointmentDate;
        set
        {
            // DateTime equality compares ticks and ignores Kind. A value at the same instant but
            // with a different Kind returns here and is never stored.
            if (_appointmentDate == value)
                return;

            _appointmentDate = value;
            OnPropertyChanged();
        }
    }

    private int _employeeID;
    /// <summary>
    /// Gets or sets the employee ID.
    /// </summary>
    /// <value>The employee ID.</value>
    public int EmployeeID
    {
        get => _employeeID;
        set
        {
            if (_employeeID == value)
                return;

            _employeeID = value;
            OnPropertyChanged();
        }
    }

    private string _employeeName;
    /// <summary>
    /// Gets or sets the name of the employee.
    /// </summary>
    /// <value>The name of the employee.</value>
    public string EmployeeName
    {
        get => _employeeName;
        set
        {
            // The comparison is ordinal, so a change in letter case alone counts as new and raises
            // the event. Null over null does not.
            if (string.Equals(_employeeName, value, StringComparison.Ordinal))
                return;

            _employeeName = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the name of the teacher the slot is with: the employee's name.
    /// </summary>
    /// <value>The name of the teacher.</value>
    public string TeacherName => EmployeeName;

    private int _subjectID;
    /// <summary>
    /// Gets or sets the subject ID.
    /// </summary>
    /// <value>The subject ID.</value>
    public int SubjectID
    {
        get => _subjectID;
        set
        {
            if (_subjectID == value)
                return;

            _subjectID = value;
            OnPropertyChanged();
        }
    }

    private string _subjectName;
    /// <summary>
    /// Gets or sets the name of the subject.
    /// </summary>
    /// <value>The name of the subject.</value>
    public string SubjectName
    {
        get => _subjectName;
        set
        {
            if (string.Equals(_subjectName, value, StringComparison.Ordinal))
                return;

            _subjectName = value;
            OnPropertyChanged();
        }
    }

    private string _description;
     /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description
    {
        get => _description;
        set
        {
            if (string.Equals(_description, value, StringComparison.Ordinal))
                return;

            _description = value;
            OnPropertyChanged();
        }
    }


    private bool _isAvailable;
    /// <summary>
    /// Gets or sets a value indicating whether this instance is available.
    /// </summary>
    /// <value><c>true</c> if this instance is available; otherwise, <c>false</c>.</value>
    public bool IsAvailable
    {
        get => _isAvailable;
        set
        {
            if (_isAvailable == value)
                return;

            _isAvailable = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Starts true, so a newly built slot counts as selected and shows the check image before
    /// anything is set.
    /// </summary>
    private bool _isSelected = true;
    /// <summary>
    /// Gets or sets a value indicating whether this instance is selected.
    /// </summary>
    /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected == value)
                return;

            _isSelected = value;
            // SelectedIcon has no setter and is derived from IsSelected, so it must be announced
            // here or the image on screen goes stale. Both events fire after the field is updated,
            // so handlers read the new value.
            OnPropertyChanged(nameof(SelectedIcon));
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the selected icon.
    /// </summary>
    /// <value>The selected icon.</value>
    public string SelectedIcon
    {
        get
        {
            // For example, true gives the check image and false gives the small circle image.
            if (IsSelected)
            {
                return "circle_check_solid_pb500.png";
            }

            return "circle_small_light_bg300.png";
        }
    }

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
