using AppFramework.Core.JsonConverters;
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms
{
    /// <summary>
    /// Data contract for StudentAddressDTO, used to send and receive student address data with the web services
    /// </summary>
    public class StudentAddressDTO
    {
        /// <summary>
        /// StudentAddressID (AddressTypeID) of the student's address in the database
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Indicates whether current data is awaiting school approval 
        /// </summary>
        public bool IsPendingApproval => ID <= 0;
        /// <summary>
        /// The ID of the current person
        /// </summary>
        public int PersonID { get; set; }
        /// <summary>
        /// The address type ID of the address
        /// </summary>
        public int AddressTypeID { get; set; }
        /// <summary>
        /// The address type description of the address
        /// </summary>
        public string AddressTypeDescription { get; set; }
        /// <summary>
        /// Indicates whether this address is the student's Home address
        /// </summary>
        public bool IsHomeAddress { get; set; }
        /// <summary>
        /// Indicates priority for ordering - 0 indicates that this is the primary address for this address type
        /// </summary>
        public int SortOrder { get; set; }
        /// <summary>
        /// Address object contains detail of the student's address
        /// </summary>
        public AddressDTO Address { get; set; }
    }
    /// <summary>
    /// Data contract for AddressDTO, used to send and receive address data with the web services
    /// </summary>
    public class AddressDTO
    {
        /// <summary>
        /// The ID of the address type
        /// </summary>
        public int AddressTypeID { get; set; }
        /// <summary>
        /// The ID of the address in the database
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// The post code of the address
        /// </summary>
        public string PostCode { get; set; }
        /// <summary>
        /// The nationality ID of the address
        /// </summary>
        public int NationalityID { get; set; }
        /// <summary>
        /// The city/town that the address is in
        /// </summary>
        public string Town { get; set; }
        /// <summary>
        /// The locality of the address
        /// </summary>
        public string Locality { get; set; }
        /// <summary>
        /// The street name of the address
        /// </summary>
        public string Street { get; set; }
        /// <summary>
        /// The flat name/number of the address
        /// </summary>
        public string FlatNameNumber { get; set; }
        /// <summary>
        /// The building name/number of the address
        /// </summary>
        public string BuildingNameNumber { get; set; }
        /// <summary>
        /// The administrative area that the address is in
        /// </summary>
        public string AdministrativeArea { get; set; }
        /// <summary>
        /// The formatted address of the address - formatted by the addressing service
        /// </summary>
        public string FormattedAddress { get; set; }
        /// <summary>
        /// Indicates whether the address has been validated
        /// </summary>
        public bool IsValidated { get; set; }
        /// <summary>
        /// The UPRN (Unique Property Reference Number) of the address
        /// </summary>
        public string UPRN { get; set; }
    }
}
