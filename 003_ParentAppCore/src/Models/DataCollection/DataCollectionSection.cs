/*
 * Lists data-collection sections, numbered 0 to 7 in declaration order, starting at
 * ContactProfile.
 */
namespace ParentApp.Core.Models.DataCollection
{
    public enum DataCollectionSection
    {
        ContactProfile = 0,
        OtherDetails,
        ContactDetails,
        AdditionalContacts,
        StudentProfile,
        MedicalDetails,
        PreviousSchools,
        Languages

    }
}
