/*
 * Gives the student data form page a parameterless constructor that builds its XAML-defined
 * layout.
 */
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class StudentDataFormPage : ContentPageBase
{
    public StudentDataFormPage()
    {
        // Must run before any element named in the XAML is used.
        InitializeComponent();
    }
}
