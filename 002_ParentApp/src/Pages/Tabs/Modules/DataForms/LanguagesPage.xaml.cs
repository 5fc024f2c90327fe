/*
 * Builds the page from its XAML markup, then binds it to the page model passed to its constructor.
 */
using AppFramework.Core.Constants;
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;


namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class LanguagesPage : ContentPageBase
{
    public LanguagesPage(LanguagesPageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;
    }
}
