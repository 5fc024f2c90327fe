/*
 * Code-behind for the store page: it binds the injected page model, then passes each tapped
 * product to that model's product-details navigation command.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.Models.Store;
using ParentApp.Core.PageModels.Tabs.Store;

namespace ParentApp.Pages.Tabs.Store;

public partial class StorePage : ContentPageBase
{
    public StorePage(ParentApp.Core.PageModels.Tabs.Store.StorePageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;
    }

    private async void TapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        // If the binding context is no longer this page model, the tap is ignored.
        if (BindingContext is not ParentApp.Core.PageModels.Tabs.Store.StorePageModel pageModel)
        {
            return;
        }

        // Taps whose parameter is not a ProductPresentation do nothing.
        if (e.Parameter is ProductPresentation productPresentation)
        {
            await pageModel.NavigateProductDetailsCommand.ExecuteAsync(productPresentation);
        }
    }
}
