namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// The card payment details sent with an order. The lower-case names are the names the
    /// service reads.
    /// </summary>
    public class SagePayParameterDTO
    {
        public string SchoolID { get; set; }
        public int UserID { get; set; }
        public string address1 { get; set; }
        public string city { get; set; }
        public string postalCode { get; set; }
        public string country { get; set; }
        public string SchoolName { get; set; }
        public string CustomerFirstName { get; set; }
        public string CustomerLastName { get; set; }
        public decimal OrderTotalAmount { get; set; }
        public string OriginURL { get; set; }
        public bool UseNewCard { get; set; }
        public bool SaveThisCard { get; set; }
        public string TokenID { get; set; }
    }
}
