using AppFramework.Core.PageModels;
using AppFramework.Pages.Base;
using ParentApp.Core.Enums;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using ParentApp.Pages.Modals.Message;
using ParentApp.Pages.Modals.ToDo.MyAlerts;
using ParentApp.Pages.Tabs.Modules.DataForms.DataFormFull;
using ParentApp.Pages.Tabs.Modules.DataForms.SchoolFees;
using ParentApp.Pages.Tabs.Modules.DataForms.StudentFastener;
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
