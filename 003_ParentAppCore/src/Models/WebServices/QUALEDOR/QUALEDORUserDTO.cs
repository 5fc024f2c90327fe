/*
 * Describes the signed-in user, including their school, name, email, and every linked student as a
 * QUALEDORStudentDTO list.
 */
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class QUALEDORUserDTO
    {
        public int UserID { get; set; }
        public int SchoolId { get; set; }
        public string SchoolName { get; set; }
        public string FullName { get; set; }
        public string UserEmail { get; set; }
        /// <summary>
        /// Students may be null if the JSON has no Students key, so callers should check before
        /// iterating.
        /// </summary>
        public List<QUALEDORStudentDTO> Students { get; set; }
        public string ErrorMessage { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
