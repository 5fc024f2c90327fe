/*
 * Loads student and contact data-collection forms as admission or ordinary forms, sends a form to
 * the school, and saves each kind of detail list separately.
 */
using ParentApp.Core.Models.DataCollection;

namespace ParentApp.Core.Contracts.Managers
{
    public interface IDataCollectionManager
    {
        Task<StudentDataCollectionForm> GetDataCollectionFormAsync(bool isAdmissionForm);
        Task<ContactDataCollectionForm> GetContactDataCollectionFormAsync(bool isAdmissionForm);
        /// <summary>
        /// Takes the current section along with the form, so sending is tied to where the user is
        /// in the form.
        /// </summary>
        Task SendFormToSchoolAsync(DataCollectionForm form, DataCollectionSection currentSection);
        /// <summary>
        /// Each save method takes the whole form and persists one detail type: phones, addresses,
        /// emails, languages or previous schools.
        /// </summary>
        Task SavePhoneNumbersAsync(DataCollectionForm dataCollectionForm);
        Task SaveAddressesAsync(DataCollectionForm dataCollectionForm);
        Task SaveEmailsAsync(DataCollectionForm dataCollectionForm);
        Task SaveLanguagesAsync(DataCollectionForm dataCollectionForm);
        Task SavePreviousSchoolsAsync(DataCollectionForm dataCollectionForm);
    }
}
