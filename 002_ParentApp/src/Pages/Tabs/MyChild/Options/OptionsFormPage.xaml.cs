/*
 * Code-behind that builds the options form view from XAML and binds it to the page model it
 * receives.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Options;

namespace ParentApp.Pages.Tabs.MyChild.Options
{
    public partial class OptionsFormPage : ContentPageBase
    {
        public OptionsFormPage(OptionsFormPageModel pageModel)
        {
            InitializeComponent();

            // The page model becomes the binding source that the page's XAML elements inherit.
            BindingContext = pageModel;
        }
    }
}
