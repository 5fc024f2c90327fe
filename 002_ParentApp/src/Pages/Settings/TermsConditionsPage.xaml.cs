/*
 * Loads the page's XAML, then makes the supplied page model its binding source.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings;

namespace ParentApp.Pages.Settings;

public partial class TermsConditionsPage : ContentPageBase
{
    public TermsConditionsPage(TermsConditionsPageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;
    }
}
