/*
 * Represents one appointment slot for an employee, with available and booked flags. ToString
 * returns only the 24-hour time, so the slot shown as text reads e.g. "14:05".
 */
using System;

namespace ParentApp.Core.Models.WebServices.Diary
{
    public class PETimeSlotDTO
    {
        public DateTime AppointmentDate { get; set; }
        public int EmployeeID { get; set; }
        public string Description { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsBooked { get; set; }
        public string AppointmentDateFormatted { get => AppointmentDate.ToString("HH:mm"); }

        public override string ToString()
        {
            return AppointmentDateFormatted;
        }
    }
}
