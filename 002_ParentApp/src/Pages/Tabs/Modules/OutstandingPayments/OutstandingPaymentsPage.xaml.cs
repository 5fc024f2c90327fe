/*
 * Code-behind for a page that holds three Syncfusion list views, for outstanding payments,
 * balances and instalments, and shows one at a time. A segmented control's selected index picks
 * which list is visible. Tapping a row in a list hands the tapped item to the matching navigation
 * command on the page model that the constructor sets as BindingContext, so the page itself does
 * no navigation.
 */
using ParentApp.Core.PageModels.Tabs.Modules.OutstandingPayments;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using Syncfusion.Maui.ListView;
using SyncfusionItemTappedArgs = Syncfusion.Maui.ListView.ItemTappedEventArgs;

namespace ParentApp.Pages.Tabs.Modules.OutstandingPayments;

/// <summary>
/// Outstanding Payments
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OutstandingPaymentsPage
{
    /// <summary>
    /// The page model arrives through the constructor and becomes the BindingContext, which each
    /// tap handler later reads back.
    /// </summary>
    public OutstandingPaymentsPage(OutstandingPaymentsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
        // Matches case 0 of the segment handler, so the payments list shows before any segment
        // change.
        ListViewOutstandingPayments.IsVisible = true;
        ListViewBalances.IsVisible = false;
        ListViewInstalments.IsVisible = false;
    }

    /// <summary>
    /// On one of the ListViewOutstandingPayments row tapped
    /// </summary>
    private async void ListViewOutstandingPayments_OnItemTapped(object sender, SyncfusionItemTappedArgs e)
    {
        // If the BindingContext has been replaced by another type, the tap is ignored.
        if (BindingContext is not OutstandingPaymentsPageModel pageModel)
        {
            return;
        }

        // Tapped items of any other type do nothing.
        if (e.DataItem is OutstandingPaymentDTO outstandingPayment)
        {
            await pageModel.NavigateOutstandingPaymentDetailsCommand.ExecuteAsync(outstandingPayment);
        }
    }

    /// <summary>
    /// On one of the ListViewBalances row tapped
    /// </summary>
    private async void ListViewBalances_OnItemTapped(object sender, SyncfusionItemTappedArgs e)
    {
        if (BindingContext is not OutstandingPaymentsPageModel pageModel)
        {
            return;
        }

        // Only OutstandingBalanceDTO rows navigate, and they go to the wraparound care details
        // command.
        if (e.DataItem is OutstandingBalanceDTO outstanding)
        {
            await pageModel.NavigateWraparoundCareDetailsCommand.ExecuteAsync(outstanding);
        }
    }

    /// <summary>
    /// On one of the ListViewInstalments row tapped
    /// </summary>
    private async void ListViewInstalments_OnItemTapped(object sender, SyncfusionItemTappedArgs e)
    {
        if (BindingContext is not OutstandingPaymentsPageModel pageModel)
        {
            return;
        }

        if (e.DataItem is OutstandingInstallment installment)
        {
            await pageModel.NavigateInstallmentDetailsCommand.ExecuteAsync(installment);
        }
    }

    /// <summary>
    /// On segmented control changed
    /// </summary>
    private void WelnelorSegmentedMultiple_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // Reads the index from SegmentedButtonMain rather than sender; an index outside 0 to 2
        // leaves the current visibility unchanged.
        switch (SegmentedButtonMain.SelectedIndex)
        {
            case 0:
                ListViewOutstandingPayments.IsVisible = true;
                ListViewBalances.IsVisible = false;
                ListViewInstalments.IsVisible = false;
                break;
            case 1:
                ListViewOutstandingPayments.IsVisible = false;
                ListViewBalances.IsVisible = true;
                ListViewInstalments.IsVisible = false;
                break;
            case 2:
                ListViewOutstandingPayments.IsVisible = false;
                ListViewBalances.IsVisible = false;
                ListViewInstalments.IsVisible = true;
                break;
        }
    }
}
