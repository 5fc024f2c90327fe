/*
 * Carries values for user-defined fields of one person. Each field is keyed by its instance ID,
 * and the flags mark the person as a student or a contact and the data as admission data or not.
 */
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class SaveUDFsRequestDTO
    {
        /// <summary>
        /// One field value; Value is always a string, whatever the field's own type.
        /// </summary>
        public class FieldDTO
        {
            public int UdfInstanceId { get; set; }
            public string Value { get; set; }       
        }
       
        public int PersonId { get; set; }
        public bool IsStudent { get; set; } // use false for contacts, use true for students
        public bool IsAdmission { get; set; }
        public ICollection<FieldDTO> Fields { get; set; }
        public int UserID { get; set; }
    }
}
