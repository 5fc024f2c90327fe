using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.MyChild.Homeworks;

/// <summary>
/// <see cref="ContentPage"/> that displays the office homeworks that the child has.
/// </summary>
public partial class OfficeHomeworksPage : ContentPageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OfficeHomeworksPage"/> class.
    /// </summary>
    public OfficeHomeworksPage(OfficeHomeworksPageModel pageModel)
    {
		InitializeComponent();

        // Assigned after InitializeComponent so the XAML bindings, compiled against
        // OfficeHomeworksPageModel, resolve the title and list items against this injected model.
        BindingContext = pageModel;
    }

    /// <summary>
    /// A tapped assignment opens its details, as HomeworksPage does for its list.
    /// </summary>
    private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        if (BindingContext is not OfficeHomeworksPageModel pm || e.DataItem is not ParentApp.Core.Models.Homework.HomeworkAssignmentModel item)
            return;
        await pm.NavigateHomeworkDetailsCommand.ExecuteAsync(item);
    }
}
