/*
 * Builds the page's markup, then makes the supplied page model its binding source.
 */
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

/// <summary>
/// Page for DataForms
/// </summary>
public partial class DataFormsPage : ContentPageBase
{
    public DataFormsPage(DataFormsPageModel pageModel)
    {
        InitializeComponent();
        // Bindings declared in the markup resolve against this model once it is set.
        BindingContext = pageModel;
    }
}
