namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

/// <summary>
/// A product or club paid for in instalments. Its instalments are the OutstandingInstallmentItems
/// with the same InstalmentGuid. NextPaymentAmount and NextPaymentDue are filled in by the app
/// from the next unpaid instalment.
/// </summary>
public class OutstandingInstallment
{
    public Guid InstalmentGuid { get; set; }
    public string ItemName { get; set; }
    /// <summary>
    /// "Product" for a shop product; anything else is a club or activity.
    /// </summary>
    public string ItemType { get; set; }
    /// <summary>
    /// The instalments as shown to the parent.
    /// </summary>
    public string Instalments { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal NextPaymentAmount { get; set; }
    public DateTime? NextPaymentDue { get; set; }
}
