/*
 * Code-behind for a PIN entry page that hands every text change in the entry to the page model's
 * async command and focuses the entry when tapped. While the page is visible, it listens on the
 * default messenger for string messages that show or hide the keyboard.
 */
using AppFramework.Controls;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Layouts;
using ParentApp.Core.PageModels.Startup;

namespace ParentApp.Pages.Startup;

public partial class EnterPinPage : AppFramework.Pages.Base.ContentPageBase
{
    public EnterPinPage(EnterPinPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // This messenger throws if the same recipient registers twice for one message type, so
        // this depends on OnDisappearing unregistering first.
        WeakReferenceMessenger.Default.Register<EnterPinPage, string>(this, async (r, m) =>
        {
            // Any other string message is ignored.
            if (m.Equals("PresentKeyboard"))
            {
                EntryPin.Focus();
            }
            else if (m.Equals("HideKeyboard"))
            {
                await EntryPin.HideKeyboardAsync(CancellationToken.None);
            }
        });
    }
    
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        
        WeakReferenceMessenger.Default.Unregister<string>(this);
    }
    
    private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
    {
        EntryPin.Focus();
    }

    private async void EntryPin_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is EnterPinPageModel viewModel)
        {
			// Sends the whole new text, so typing "3" after "12" passes "123".
			await viewModel.PinTextChangedCommand.ExecuteAsync(e.NewTextValue);
        }
    }
}
