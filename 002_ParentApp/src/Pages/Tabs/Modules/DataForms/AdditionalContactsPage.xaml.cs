/*
 * Creates the additional contacts page from its XAML and binds it to the injected page model.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class AdditionalContactsPage : ContentPageBase
{
    public AdditionalContactsPage(AdditionalContactsPageModel pageModel)
    {
        InitializeComponent();
        // Bindings declared in the XAML resolve against this page model.
        BindingContext = pageModel;
    }
}
