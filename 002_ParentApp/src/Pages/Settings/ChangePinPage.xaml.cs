/*
 * Binds the injected page model, forwards each PIN entry text change to its command and, while the
 * page is shown, listens for string messages that focus the entry or hide its keyboard.
 */
using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.PageModels.Settings;

namespace ParentApp.Pages.Settings;

public partial class ChangePinPage : ContentPageBase
{
    public ChangePinPage(ChangePinPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        // The page is passed in as recipient r, and strings other than the two handled here are
        // ignored.
        WeakReferenceMessenger.Default.Register<ChangePinPage, string>(this, async (r, m) =>
        {
            if (m.Equals("PresentKeyboard"))
                r.EntryPin.Focus();

            else if (m.Equals("HideKeyboard"))
                await r.EntryPin.HideKeyboardAsync(CancellationToken.None);
        });
    }
    
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Pairs with the registration in OnAppearing, so the next appearance can register again
        // without an already-registered error.
        WeakReferenceMessenger.Default.Unregister<string>(this);
    }
    
    private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
    {
        EntryPin.Focus();
    }
    
    private async void EntryPin_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is ChangePinPageModel pageModel)
            await pageModel.PinTextChangedCommand.ExecuteAsync(e.NewTextValue);
    }
}
