using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;

namespace ParentApp.Pages.Tabs.MyChild.Homeworks;

/// <summary>
/// <see cref="ContentPage"/> for displaying details about an office homework.
/// </summary>
public partial class OfficeHomeworkDetailsPage : ContentPageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OfficeHomeworkDetailsPage"/> class.
    /// </summary>
    public OfficeHomeworkDetailsPage(OfficeHomeworkDetailsPageModel pageModel)
    {
        // Builds the controls declared in the page's XAML, then binds them to the page model.
        InitializeComponent();
        BindingContext = pageModel;
    }
}
