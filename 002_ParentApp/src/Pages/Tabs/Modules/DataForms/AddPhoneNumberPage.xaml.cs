/*
 * Binds the page to its injected page model and handles taps on a list input by hiding the
 * phone-number keyboard before opening single selection.
 */
namespace ParentApp.Pages.Tabs.Modules.DataForms;

using System.Diagnostics.CodeAnalysis;

using AppFramework.Controls;
using AppFramework.Controls.WelnelorInput;
using AppFramework.Core.Models.Controls;
using AppFramework.Pages.Base;

using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class AddPhoneNumberPage : ContentPageBase
{
    public AddPhoneNumberPage(AddPhoneNumberPageModel pageModel)
    {
        this.InitializeComponent();

        this.BindingContext = pageModel;
    }

    private async void WelnelorListInput_OnTapped(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The tap is marked cancelled, and the selection is opened below only once the keyboard is
        // hidden.
        e.Cancel = true;

        await this.WelnelorTextInputPhoneNumber.HideKeyboardAsync();

        // A short pause lets the keyboard dismissal settle first.
        await Task.Delay(100);

        if (sender is WelnelorListInput welnelorListInput)
        {
            await welnelorListInput.PresentSelectionSingleAsync();
        }
    }
}
