/*
 * Loads the student data form layout, then binds it to the page model passed in.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class StudentDataFormPage : ContentPageBase
{
	public StudentDataFormPage(StudentDataFormPageModel pageModel)
    {
        InitializeComponent();

        // XAML bindings resolve against this model.
        BindingContext = pageModel;
    }
}
