/*
 * Builds the contact information page from its XAML and binds it to the page model passed in.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms
{
    public partial class ContactInformationPage : ContentPageBase
    {
        public ContactInformationPage(ContactInformationPageModel pageModel)
        {
            InitializeComponent();

            // Bindings declared in the page's XAML read from this page model.
            BindingContext = pageModel;
        }
    }
}
