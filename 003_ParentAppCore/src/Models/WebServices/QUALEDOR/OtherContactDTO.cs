/*
 * Holds one contact linked to a student, with the contact's priority, legal full name and
 * relationship type as both an ID and a description.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class OtherContactDTO
    {
        public int StudentContactID { get; set; }
        public int ContactPriority { get; set; }
        public int ContactId { get; set; }
        public string LegalFullName { get; set; }
        public int RelationTypeID { get; set; }
        public string RelationTypeDescription { get; set; }
    }
}
