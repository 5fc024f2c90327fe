using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings.Financial;
using Syncfusion.Maui.ListView;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Pages.Settings.Financial;

/// <summary>
/// Code behind class for the balance transfer orders page.
/// </summary>
public partial class BalanceTransferOrdersPage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BalanceTransferOrdersPage"/> class.
	/// </summary>
	/// <param name="pageModel">The page model.</param>
	public BalanceTransferOrdersPage(BalanceTransferOrdersPageModel pageModel)
    {
        // The XAML binds to page-model members, so the page model must be set only after the
        // components are built; the constructor keeps that order.
        InitializeComponent();

        BindingContext = pageModel;
    }

    /// <summary>
    /// Fired by the list's ItemTapped; SelectionMode is None, so no item stays selected after a
    /// tap.
    /// </summary>
    private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
		if (BindingContext is not BalanceTransferOrdersPageModel pageModel)
		{
			return;
		}

		// Taps on anything other than an OrderDTO are ignored.
		if (e.DataItem is OrderDTO item) 
			await pageModel.NavigateOrderDetailsCommand.ExecuteAsync(item);
    }
}
