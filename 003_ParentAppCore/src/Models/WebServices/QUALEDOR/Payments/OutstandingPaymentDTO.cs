namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

/// <summary>
/// An order the parent has not paid yet.
/// </summary>
public class OutstandingPaymentDTO
{
    public int OrderID { get; set; }
    public string OrderNumber { get; set; }
    public decimal OrderPrice { get; set; }
    public string? ItemName { get; set; }
    public string StudentName { get; set; }
}
