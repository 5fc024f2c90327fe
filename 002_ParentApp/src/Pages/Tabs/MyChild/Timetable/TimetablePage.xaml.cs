/*
 * Builds the page's XAML layout, then makes the constructor-supplied page model the source for its
 * data bindings.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Timetable;
namespace ParentApp.Pages.Tabs.MyChild.Timetable;
public partial class TimetablePage : ContentPageBase
{
    public TimetablePage(TimetablePageModel pageModel) : base()
    {
        InitializeComponent();

        BindingContext = pageModel;
    }
}
