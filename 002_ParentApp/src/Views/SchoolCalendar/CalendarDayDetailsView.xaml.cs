/*
 * Code-behind for a WelnelorBottomSheet view; its constructor only loads the paired XAML markup.
 */
namespace ParentApp.Views.SchoolCalendar;

public partial class CalendarDayDetailsView : AppFramework.Controls.BottomSheet.WelnelorBottomSheet
{
    public CalendarDayDetailsView()
    {
        // Builds the elements declared in XAML.
        InitializeComponent();
    }
}
