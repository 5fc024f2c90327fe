namespace ParentApp.Core.Models.Store
{
    /// <summary>
    /// Payment methods are numbered 0 to 6 from Card; the default value is Card, not NotSelected.
    /// </summary>
    public enum PaymentMethodType
    {
        Card,
        ClubTransfer,
        DinnerMoney,
        PayPoint,
        Offline,
        DinnerMoneyAndCreditCard,
        NotSelected,
        // Other names of Card and PayPoint.
        CreditCard = Card,
        Paypoint = PayPoint
    }
}
