/*
 * Page code-behind: builds the XAML layout, then binds it to the page model passed in.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings.Preferences;

namespace ParentApp.Pages.Settings.Preferences;

public partial class CommunicationLanguagePage : ContentPageBase
{
    public CommunicationLanguagePage(CommunicationLanguagePageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;
    }
}
