using System;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    public class DinnerPaymentDetailsDTO
    {
        public DateTime PaymentDate { get; set; }
    }
}
