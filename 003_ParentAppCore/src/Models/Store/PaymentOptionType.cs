namespace ParentApp.Core.Models.Store
{
    /// <summary>
    /// Product payment option kinds; FixedPrice is zero and the default.
    /// </summary>
    public enum PaymentOptionType
    {
        FixedPrice,
        VariationPrice,
        VariablePrice,
        PartPayInstallments,
        FixedInstallments
    }
}
