namespace ParentApp.Pages.Tabs.Modules.DataForms;

using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

/// <summary>
/// Student data form page.
/// </summary>
public partial class StudentDataFormPage : ContentPageBase
{
}
