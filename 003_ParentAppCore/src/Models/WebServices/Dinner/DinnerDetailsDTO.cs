using System;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    public class DinnerDetailsDTO
    {
        public DateTime DinnerDate { get; set; }
    }
}
