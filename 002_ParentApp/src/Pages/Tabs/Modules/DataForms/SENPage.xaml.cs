/*
 * Builds the XAML-defined page and uses the SENPageModel passed in as its binding source.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class SENPage : ContentPageBase
{
    public SENPage(SENPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
