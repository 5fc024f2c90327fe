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
}
