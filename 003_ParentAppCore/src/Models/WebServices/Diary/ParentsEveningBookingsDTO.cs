using System;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Diary
{
    /// <summary>
    /// The student's meetings at one parents' evening: those booked, those still to book, and the
    /// evening they belong to (Table2).
    /// </summary>
    public class ParentsEveningBookingsDTO
    {
        public List<PEAppointmentDTO> Appointments { get; set; }
        public List<PEOutstandingAppointmentDTO> OutstandingAppointments { get; set; }
        public List<ParentsEveningDTO> Table2 { get; set; }
    }

    /// <summary>
    /// A booked meeting; Description is its subject.
    /// </summary>
    public class PEAppointmentDTO
    {
        public int ParentsEveningAppointmentID { get; set; }
        public int EmployeeID { get; set; }
        public string EmployeeName { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime AppointmentDate { get; set; }
    }

    /// <summary>
    /// A teacher the student can still meet; CollectionID is the subject's id.
    /// </summary>
    public class PEOutstandingAppointmentDTO
    {
        public bool IsOutstanding { get; set; }
        public int EmployeeID { get; set; }
        public string EmployeeName { get; set; }
        public int CollectionID { get; set; }
        public string SubjectDescription { get; set; }
    }
}
