using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    /// <summary>
    /// The student's dinners and dinner money payments.
    /// </summary>
    public class StudentDinnerDetailsDTO
    {
        public List<DinnerDetailsDTO> Dinners { get; set; }
        public List<DinnerPaymentDetailsDTO> Payments { get; set; }
    }
}
