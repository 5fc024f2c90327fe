using System;

namespace ParentApp.Core.Models.WebServices.Diary
{
    public class PEViewAppointmentDTO
    {
        public DateTime BookingDateTime { get; set; }
        public string SessionInformation { get; set; }
        public string TeacherName { get; set; }
    }
}
