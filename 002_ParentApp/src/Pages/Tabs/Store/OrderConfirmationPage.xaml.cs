/*
 * Picks the checkout view that matches a store order's payment method through a value converter,
 * and hosts the order confirmation page bound to its injected page model.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Store;

namespace ParentApp.Pages.Tabs.Store;

public class PaymentMethodToViewConverter : IValueConverter
{
    public object? Convert(object? value, Type? targetType, object? parameter, System.Globalization.CultureInfo? culture)
    {
        // Each conversion builds a new view instance, so a view is never shared between bindings.
        switch ((Core.Models.Store.PaymentMethodType)value)
        {
            case Core.Models.Store.PaymentMethodType.CreditCard:
                return new ParentApp.Views.Store.CheckoutCreditCardView();

            case Core.Models.Store.PaymentMethodType.ClubTransfer:
                return new ParentApp.Views.Store.CheckoutClubTransferView();

            case Core.Models.Store.PaymentMethodType.DinnerMoney:
                return new ParentApp.Views.Store.CheckoutDinnerMoneyView();

            case Core.Models.Store.PaymentMethodType.Paypoint:
                return new ParentApp.Views.Store.CheckoutPaypointView();
                
            case Core.Models.Store.PaymentMethodType.Offline:
                return new ParentApp.Views.Store.CheckoutOfflineView();

            // The combined dinner money and credit card method, like any unlisted value, gives
            // null, so no payment view is shown.
            case Core.Models.Store.PaymentMethodType.DinnerMoneyAndCreditCard:
            default:
                return null;
        }
    }

    /// <summary>
    /// Binding is one-way only, so converting a view back always throws.
    /// </summary>
    public object ConvertBack(object? value, Type? targetType, object? parameter, System.Globalization.CultureInfo? culture)
    {
        throw new NotSupportedException();
    }
}


public partial class OrderConfirmationPage : ContentPageBase
{
    public OrderConfirmationPage(OrderConfirmationPageModel pageModel)
    {
        InitializeComponent();
        // The injected page model becomes the source for the page's XAML bindings.
        BindingContext = pageModel;
    }
}
