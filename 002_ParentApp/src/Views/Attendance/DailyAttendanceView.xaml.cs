/*
 * Code-behind whose constructor only loads the view's XAML-defined layout through
 * InitializeComponent.
 */
using ParentApp.Core.ViewModels.Attendance;

namespace ParentApp.Views.Attendance;
public partial class DailyAttendanceView
{
    public DailyAttendanceView()
    {
        InitializeComponent();
    }
}
