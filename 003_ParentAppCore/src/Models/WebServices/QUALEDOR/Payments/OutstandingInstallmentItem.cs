/*
 * One row of OutstandingInstallmentsCollection.OutstandingInstallmentItems, placed under its
 * OutstandingInstallment by matching InstalmentGuid, with the instalment's amount, due date and
 * payment state.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

/// <summary>
/// One instalment of an OutstandingInstallment. Instalment number 0 is the deposit.
/// </summary>
public class OutstandingInstallmentItem
{
    public Guid InstalmentGuid { get; set; }
    public int PaymentInstalmentID { get; set; }
    public int ProductID { get; set; }
    public int InstalmentNumber { get; set; }
    public string InstalmentName { get; set; }
    public decimal Amount { get; set; }
    public decimal MinPaymentAmount { get; set; }
    /// <summary>
    /// Null when the instalment has no due date.
    /// </summary>
    public DateTime? DueDate { get; set; }
    /// <summary>
    /// The parent OutstandingInstallment's NextPaymentAmount and NextPaymentDue are taken from an
    /// item whose IsPaid is false.
    /// </summary>
    public bool IsPaid { get; set; }
    public bool IsPartPay { get; set; }
    public string OrderNumber { get; set; }
    public string OrderStatus { get; set; }
}
