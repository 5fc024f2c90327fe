/*
 * Code-behind view whose constructor only loads its XAML-declared content via InitializeComponent.
 */
using AppFramework.Controls.BottomSheet;

namespace ParentApp.Views.SchoolCalendar;

public partial class CalendarDayColorsView : WelnelorBottomSheet
{
	public CalendarDayColorsView()
	{
		InitializeComponent();
	}
}
