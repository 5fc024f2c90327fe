/*
 * Fetches lookup lists: previous schools, prefixes, relation types, forms of written contact,
 * telephone, email and address types, countries and languages, plus student and medical lookup
 * objects and a postcode address search.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Framework
{
    public interface ILookupDataServices
	{

		Task<StudentLookupDTO> GetStudentDetailsLookupAsync(QUALEDORAccount account = null);
		Task<ICollection<PreviousSchoolDTO>> GetSchoolsAsync(QUALEDORAccount account = null);
		Task<ICollection<PrefixDTO>> GetPrefixesAsync(QUALEDORAccount account = null);
		Task<ICollection<RelationTypeDTO>> GetRelationTypesAsync(QUALEDORAccount account = null);
		Task<ICollection<FormsOfWrittenContactDTO>> GetFormsofWrittenContactAsync(QUALEDORAccount account = null);
		Task<StudentMedicalLookupDTO> GetMedicalDetailsLookupAsync(QUALEDORAccount account = null);
		/// <summary>
		/// GetTelephoneTypes and GetEmailTypes lack the Async suffix yet return Tasks like the
		/// others.
		/// </summary>
		Task<ICollection<TelephoneTypeDTO>> GetTelephoneTypes(QUALEDORAccount account = null);
		Task<ICollection<EmailTypeDTO>> GetEmailTypes(QUALEDORAccount account = null);
		/// <summary>
		/// The only lookup here that takes a search value: the postcode is required, ahead of the
		/// optional account.
		/// </summary>
		Task<ICollection<PostCodeAddressDTO>> GetAddressByPostCodeAsync(string postcode, QUALEDORAccount account = null);
		Task<ICollection<AddressTypeDTO>> GetAddressTypesAsync(QUALEDORAccount account = null);
		Task<ICollection<CountryDTO>> GetCountriesAsync(QUALEDORAccount account = null);
		Task<ICollection<LanguageDTO>> GetLanguagesAsync(QUALEDORAccount account = null);
	}
}
