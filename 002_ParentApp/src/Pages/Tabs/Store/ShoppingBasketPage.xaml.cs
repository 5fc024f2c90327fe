/*
 * Builds the basket page from its XAML and binds it to the page model passed in.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Store;
using Microsoft.Maui.Controls.Xaml;
                
namespace ParentApp.Pages.Tabs.Store;

public partial class ShoppingBasketPage : ContentPageBase
{
    public ShoppingBasketPage(ShoppingBasketPageModel pageModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the XAML's bindings resolve against this model.
        BindingContext = pageModel;
    }
}
