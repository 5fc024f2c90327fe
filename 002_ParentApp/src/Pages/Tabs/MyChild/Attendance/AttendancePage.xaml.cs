/*
 * Builds the attendance page from its XAML and binds that markup to the page model passed into the
 * constructor.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Attendance;

namespace ParentApp.Pages.Tabs.MyChild.Attendance;

public partial class AttendancePage : ContentPageBase
{
    public AttendancePage(AttendancePageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
