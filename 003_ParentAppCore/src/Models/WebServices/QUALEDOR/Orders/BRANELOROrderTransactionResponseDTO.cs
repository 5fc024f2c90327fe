namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// The answer to starting or ending an order's payment. StatusCode says what happened, for
    /// example "0000" or "1" paid, "WORLDPAY" bank authentication needed at WorldPayPaymentURL.
    /// </summary>
    public class BRANELOROrderTransactionResponseDTO
    {
        public string StatusCode { get; set; }
        public string StatusDetail { get; set; }
        public int InternalOrderID { get; set; }
        public string InternalOrderNumber { get; set; }
        public string WorldPayPaymentURL { get; set; }
    }
}
