/*
 * Fetches reference lists for forms from the back end's lookup routes. Each method resolves a
 * service context for the optional account, issues one GET with that context's token and returns
 * the decoded result. Most routes answer with a TableContainer, whose Table is handed back. The
 * postcode search is read as a plain collection, and the language list comes from Table1 of a
 * two-table container. Only the schools list replaces a missing response with an empty list; the
 * rest pass on what they receive.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Lookup;

namespace ParentApp.Core.DataServices.Framework;

public class LookupDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider) : ILookupDataServices
{
    #region Public Methods

    /// <inheritdoc />
    public async Task<StudentLookupDTO> GetStudentDetailsLookupAsync(QUALEDORAccount account = null)
    {
        // Unlike the exam services, no student id is passed here; this call uses only the
        // context's service token.
        var context = await contextProvider.GetContextAsync(account);
        // The magic string below represents the GetStudentLookup specific endpoint
        return await serviceExecutor.GetAsync<StudentLookupDTO>("api/v1/lookup/studentlookup", context.ServiceToken);
    }

    /// <inheritdoc />
    public async Task<ICollection<PreviousSchoolDTO>> GetSchoolsAsync(QUALEDORAccount account = null)
    {
        var context = await contextProvider.GetContextAsync(account);
        // The magic string below represents the GetSchools specific endpoint
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<PreviousSchoolDTO>>("api/v1/lookup/schools", context.ServiceToken);

        // A null response or a missing table yields an empty list for the caller.
        return lookupResult?.Table ?? (ICollection<PreviousSchoolDTO>)new List<PreviousSchoolDTO>();
    }

    /// <inheritdoc />
    public async Task<ICollection<PrefixDTO>> GetPrefixesAsync(QUALEDORAccount account = null)
    {
        // Prefixes, relation types and the later lists return Table as received, so an empty
        // server table gives an empty collection.
        var context = await contextProvider.GetContextAsync(account);
        // The magic string below represents the GetPrefixes specific endpoint
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<PrefixDTO>>("api/v1/lookup/prefixes", context.ServiceToken);

        return lookupResult.Table;
    }

    /// <inheritdoc />
    public async Task<ICollection<RelationTypeDTO>> GetRelationTypesAsync(QUALEDORAccount account = null)
    {
        var context = await contextProvider.GetContextAsync(account);
        // The magic string below represents the GetRelationTypes specific endpoint
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<RelationTypeDTO>>("api/v1/lookup/relationtypes", context.ServiceToken);

        return lookupResult.Table;
    }

    /// <inheritdoc />
    public async Task<ICollection<FormsOfWrittenContactDTO>> GetFormsofWrittenContactAsync(QUALEDORAccount account = null)
    {
        var context = await contextProvider.GetContextAsync(account);
        // This follows the same pattern as the other table lookups: the body is decoded into a
        // TableContainer, and its Table is the result.
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<FormsOfWrittenContactDTO>>("api/v1/lookup/formsofwrittencontact", context.ServiceToken);

        return lookupResult.Table;
    }

    /// <inheritdoc />
    public async Task<StudentMedicalLookupDTO> GetMedicalDetailsLookupAsync(QUALEDORAccount account = null)
    {
        // The medical lookup is a single object rather than a table, so it is returned as decoded.
        var context = await contextProvider.GetContextAsync(account);
        // The magic string below represents the GetMedicalDetails specific endpoint
        return await serviceExecutor.GetAsync<StudentMedicalLookupDTO>("api/v1/lookup/medicallookup", context.ServiceToken);
    }

    /// <inheritdoc />
    public async Task<ICollection<TelephoneTypeDTO>> GetTelephoneTypes(QUALEDORAccount account = null)
    {
        var context = await contextProvider.GetContextAsync(account);
        // Telephone and email types follow the same shape: one GET, then the container's Table.
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<TelephoneTypeDTO>>("api/v1/lookup/telephonetypes", context.ServiceToken);

        return lookupResult.Table;
    }

    /// <inheritdoc />
    public async Task<ICollection<EmailTypeDTO>> GetEmailTypes(QUALEDORAccount account = null)
    {
        var context = await contextProvider.GetContextAsync(account);
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<EmailTypeDTO>>("api/v1/lookup/emailtypes", context.ServiceToken);

        return lookupResult.Table;
    }

    /// <inheritdoc />
    public async Task<ICollection<PostCodeAddressDTO>> GetAddressByPostCodeAsync(string postcode, QUALEDORAccount account = null)
    {
        // The postcode is put into the route as a path segment exactly as given. The reply is
        // decoded straight into a collection with no container, so it is returned unchanged.
        var context = await contextProvider.GetContextAsync(account);
        var lookupResult = await serviceExecutor
                               .GetAsync<ICollection<PostCodeAddressDTO>>($"api/v1/lookup/addressByPostCode/{postcode}", context.ServiceToken);
        return lookupResult;
    }

    /// <summary>
    /// Lists address types through the same table-container route pattern as the other lookups.
    /// </summary>
    public async Task<ICollection<AddressTypeDTO>> GetAddressTypesAsync(QUALEDORAccount account = null)
    {
        var context = await contextProvider.GetContextAsync(account);
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<AddressTypeDTO>>("api/v1/lookup/addresstypes", context.ServiceToken);

        return lookupResult.Table;
    }

    /// <inheritdoc />
    public async Task<ICollection<CountryDTO>> GetCountriesAsync(QUALEDORAccount account = null)
    {
        // Countries use the plain single-table container, unlike languages.
        var context = await contextProvider.GetContextAsync(account);
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<CountryDTO>>("api/v1/lookup/countries", context.ServiceToken);

        return lookupResult.Table;
    }

    /// <inheritdoc />
    public async Task<ICollection<LanguageDTO>> GetLanguagesAsync(QUALEDORAccount account = null)
    {
        var context = await contextProvider.GetContextAsync(account);
        // This route is decoded as a container with two LanguageDTO tables; only Table1 is
        // returned, and Table is ignored.
        var lookupResult = await serviceExecutor
                               .GetAsync<TableContainer<LanguageDTO, LanguageDTO>>("api/v1/lookup/languages", context.ServiceToken);

        return lookupResult.Table1;
    }
    #endregion Public Methods
}
