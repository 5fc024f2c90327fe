/*
 * One entry of StudentDinnerDetailsDTO.Payments, holding the payment's date, amount and method.
 */
using System;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    public class DinnerPaymentDetailsDTO
    {
        public DateTime PaymentDate { get; set; }
        public decimal Amount { get; set; }
        public string PaymentMethod { get; set; }
    }
}
