/*
 * Code-behind for an address form page that binds its page model and, when a list input is tapped,
 * hides the post code keyboard before opening that input's single-item selection.
 */
using System.ComponentModel;

using AppFramework.Controls.WelnelorInput;
using AppFramework.Pages.Base;

using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class AddAddressPage : ContentPageBase
{
    public AddAddressPage(AddAddressPageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;
    }

    private async void WelnelorListInput_OnTapped(object sender, CancelEventArgs e)
    {
        // The tap's default handling is cancelled; the selection is opened manually below instead.
        e.Cancel = true;

        await WelnelorTextInputPostCode.HideKeyboardAsync();

        await Task.Delay(100);

        if (sender is WelnelorListInput input)
        {
            await input.PresentSelectionSingleAsync();
        }
    }
}
