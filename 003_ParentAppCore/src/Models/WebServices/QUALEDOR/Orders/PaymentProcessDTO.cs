namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// The body that starts an order's payment; the lower-case names are the names the service
    /// reads.
    /// </summary>
    public class PaymentProcessDTO
    {
        public BRANELOROrderDTO order { get; set; }
        public SagePayParameterDTO sagePayParameter { get; set; }
        public BRANELORTransferBalanceDTO transferData { get; set; }
    }
}
