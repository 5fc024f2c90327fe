using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.Models.WebServices.Administration.School
{
    /// <summary>
    /// The school's name and how to reach it.
    /// </summary>
    public class SchoolDTO
    {
        public int ID { get; set; }
        public string SchoolName { get; set; }
        public AddressDTO Address { get; set; }
        public QUALEDOR.DataForms.Email Email { get; set; }
        public TelephoneDTO Telephone { get; set; }
    }
}
