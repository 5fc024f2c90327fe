using System;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms
{
    /// <summary>
    /// A person's name and personal details on a school form. PrefixID and FormsOfWrittenContactID
    /// are 0 when none is chosen.
    /// </summary>
    public class PersonDTO
    {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string PreferredFirstName { get; set; }
        public string PreferredLastName { get; set; }
        public string FormerLastName { get; set; }
        public string Honours { get; set; }
        public string Salutation { get; set; }
        public DateTime DateOfBirth { get; set; }
        public int PrefixID { get; set; }
        public int FormsOfWrittenContactID { get; set; }
    }
}
