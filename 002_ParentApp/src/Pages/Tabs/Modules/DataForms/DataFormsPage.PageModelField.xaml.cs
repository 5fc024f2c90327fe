using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using Microsoft.Maui.Controls;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

/// <summary>
/// Represents the Data Forms modules page.
/// </summary>
public partial class DataFormsPage : ContentPageBase
{
    /// <summary>
    /// Typed page model behind this page; the XAML binds to DataFormsPageModel, so its
    /// IsAdmissionForm flag picks which of the two row groups is visible.
    /// </summary>
    private DataFormsPageModel _dataFormsPageModel;
}
