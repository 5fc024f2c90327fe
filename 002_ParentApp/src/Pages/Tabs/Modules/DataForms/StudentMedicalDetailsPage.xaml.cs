/*
 * Loads the student medical details page's XAML layout and binds it to the page model passed in by
 * the caller.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class StudentMedicalDetailsPage : ContentPageBase
{
    public StudentMedicalDetailsPage(StudentMedicalDetailsPageModel pageModel)
    {
        InitializeComponent();
        // Bindings declared in the XAML resolve against this page model.
        BindingContext = pageModel;
    }
}
