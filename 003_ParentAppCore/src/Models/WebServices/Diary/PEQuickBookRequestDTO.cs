using System;

namespace ParentApp.Core.Models.WebServices.Diary
{
    /// <summary>
    /// One meeting of a quick booking: a slot the app suggested and the parent kept. The lower-case
    /// names are the names the service reads; contactID and studentID are filled in from the signed-in context.
    /// </summary>
    public class PEQuickBookRequestDTO
    {
        public int parentsEveningID { get; set; }
        public int contactID { get; set; }
        public int studentID { get; set; }
        public int employeeID { get; set; }
        public int subjectID { get; set; }
        public DateTime appointmentDate { get; set; }
        public string description { get; set; }
    }
}
