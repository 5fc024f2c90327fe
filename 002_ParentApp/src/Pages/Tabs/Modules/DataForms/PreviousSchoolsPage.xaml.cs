/*
 * Builds the XAML-defined page and uses the page model passed to its constructor as the binding
 * source.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class PreviousSchoolsPage : ContentPageBase
{
    public PreviousSchoolsPage(PreviousSchoolsPageModel pageModel)
    {
        InitializeComponent();
        // Bindings declared in the page's XAML resolve against this page model.
        BindingContext = pageModel;
    }
}
