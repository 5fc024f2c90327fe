using System;

namespace ParentApp.Core.Models.WebServices.Diary
{
    public class PEAvailableAppointmentDTO
    {
        public DateTime BookingDateTime { get; set; }
        public string SessionInformation { get; set; }
        public string TeacherName { get; set; }
    }
}
