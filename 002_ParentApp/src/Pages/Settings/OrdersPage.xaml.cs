/*
 * Binds the page to the orders page model passed to its constructor, and on a tap of an order item
 * runs that model's command to open the order's details.
 */
using AppFramework.Pages.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using ParentApp.Core.PageModels.Settings;

#pragma warning disable XFM0450
namespace ParentApp.Pages.Settings;

public partial class OrdersPage : ContentPageBase
{
    public OrdersPage(OrdersPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
    {
        if (BindingContext is not OrdersPageModel pageModel) return;

        // Tapped items that are not OrderDTO values are ignored.
        if (e.Item is OrderDTO order) await pageModel.NavigateOrderDetailsCommand.ExecuteAsync(order);
    }
}
