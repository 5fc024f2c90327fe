/*
 * Outstanding instalments as two flat lists, parents and their items, linked by InstalmentGuid.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

public class OutstandingInstallmentsCollection
{
    public List<OutstandingInstallment> OutstandingInstallments { get; set; }
    public List<OutstandingInstallmentItem> OutstandingInstallmentItems { get; set; }
}
