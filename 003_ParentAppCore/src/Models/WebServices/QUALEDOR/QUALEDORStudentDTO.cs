/*
 * Describes one student in the signed-in user's account. It carries school, photo, age, groups,
 * and flags that switch on consents, payments, admissions and dinner money.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class QUALEDORStudentDTO
    {
        /// <summary>
        /// The JSON key "ID" fills StudentId, so the JSON name and the C# name differ.
        /// </summary>
        [JsonProperty("ID")]
        public int StudentId { get; set; }
        public string SchoolID { get; set; }
        public string SchoolName { get; set; }
        /// <summary>
        /// Newtonsoft.Json reads a byte array from a base64 string in the JSON. The height and
        /// width fields travel next to the photo.
        /// </summary>
        public byte[] StudentPhoto { get; set; }
        public int StudentPhotoHeight { get; set; }
        public int StudentPhotoWidth { get; set; }
        public int StudentAge { get; set; }
        public bool ShowStudentDetails { get; set; }
        public string TutorGroup { get; set; }
        public int YearGroupID { get; set; }
        /// <summary>
        /// StudentGroups is a single string, not a list; how groups are separated inside it is not
        /// set here.
        /// </summary>
        public string StudentGroups { get; set; }
        public bool HasParentConsents { get; set; }
        public bool HasInstalmentsOrOutstandingPayments { get; set; }
        public bool IsStudentInQUALEDORAdmissionGroups { get; set; }
        public bool IsShowAdmissionForm { get; set; }
        /// <summary>
        /// Unlike StudentGroups, the admission form statuses arrive as a JSON array of integers.
        /// </summary>
        public List<int> AdmissionFormSubmitStatuses { get; set; }
        public bool ShowDinnerMoney { get; set; }
        public string PreferredFullName { get; set; }      
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
