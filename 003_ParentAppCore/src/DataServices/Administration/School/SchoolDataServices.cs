/*
 * Fetches the school's details and logo from the web service. Each call first awaits a context
 * from the provider and sends its service token. The details path also carries the context's
 * school id, and the logo comes back as text that is turned into bytes.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Administration.School;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.School;
using System;
using System.Threading.Tasks;

namespace ParentApp.Core.DataServices.Administration.School
{
    public class SchoolDataServices : ISchoolDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public SchoolDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<SchoolDTO> GetSchoolDetailsAsync()
        {
            // No account is passed, so the provider alone decides which context applies, and the
            // school id in the path comes from it.
            var context = await _contextProvider.GetContextAsync();
            return await _serviceExecutor.GetAsync<SchoolDTO>($"api/v1/school/details/{context.SchoolId}", context.ServiceToken);
        }
        public async Task<byte[]> GetSchoolLogoAsync(QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            var result = await _serviceExecutor.PostAsync($"api/v1/school/logo", context.ServiceToken);

            // Drops the jpg data-URL prefix and every double quote so only base64 text remains;
            // FromBase64String throws FormatException if anything else is left.
            result = result.Replace("data:image/jpg;base64,", "").Replace("\"", "");

            return Convert.FromBase64String(result);
        }
    }
}
