/*
 * Builds the page from its XAML and binds it to the supplied page model.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.SchoolCalendar;

namespace ParentApp.Pages.Tabs.MyChild.SchoolCalendar;

public partial class SchoolCalendarPage : ContentPageBase
{
    public SchoolCalendarPage(SchoolCalendarPageModel pageModel)
    {
        InitializeComponent();

        // Set after InitializeComponent so the XAML bindings resolve against this model.
        BindingContext = pageModel;
    }
}
