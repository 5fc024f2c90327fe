/*
 * Binds the injected page model and, on a list input tap, cancels the default handling, hides the
 * text input's keyboard, waits briefly, then opens single selection itself.
 */
using System.ComponentModel;
using AppFramework.Controls.WelnelorInput;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class AddEmailPage
{
    public AddEmailPage(AddEmailPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    private async void WelnelorListInput_OnTapped(object sender, CancelEventArgs e)
    {
        e.Cancel = true;
        await WelnelorTextInputEmail.HideKeyboardAsync();
        // The 100 ms pause lets the keyboard finish hiding before the selection appears.
        await Task.Delay(100);
        if (sender is WelnelorListInput input)
        {
            await input.PresentSelectionSingleAsync();
        }
    }
}
