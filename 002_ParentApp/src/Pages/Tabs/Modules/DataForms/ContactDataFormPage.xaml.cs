using AppFramework.Pages.Base;
using ParentApp.Core.Models.Layouts;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class ContactDataFormPage : ContentPageBase
{
    /// <summary>
    /// Receives its page model by constructor injection; the model becomes the binding source for
    /// the XAML.
    /// </summary>
    public ContactDataFormPage(ContactDataFormPageModel pageModel)
    {
        InitializeComponent();
        // Assigned after InitializeComponent so XAML bindings resolve against this model.
        this.BindingContext = pageModel;
    }
}
