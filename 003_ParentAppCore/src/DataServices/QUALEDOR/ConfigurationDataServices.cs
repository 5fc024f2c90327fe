using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Configuration;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    /// <summary>
    /// Wraps the school-wide settings, page and options endpoints for an QUALEDOR account.
    /// </summary>
    public class ConfigurationDataServices : IConfigurationDataServices
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        public ConfigurationDataServices(

            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        #region Configuration

        /// <summary>
        /// The configurations endpoint returns its rows inside a table container; only the rows are
        /// handed back.
        /// </summary>
        public async Task<ICollection<QUALEDORConfiguration>> GetSchoolConfigurationsAsync(Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            var configurationDTOs = await _serviceExecutor.GetAsync<TableContainer<QUALEDORConfiguration>>(
                    "api/v1/qualedor/configurations",
                    context.ServiceToken);

            return configurationDTOs.Table;
        }

        public async Task<ICollection<QUALEDORPageDTO>> GetPagesAsync(Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            return await _serviceExecutor.GetAsync<ICollection<QUALEDORPageDTO>>(
                    "api/v1/qualedor/pages",
                    context.ServiceToken);
        }

        #endregion Configuration

        #region Options

        /// <summary>
        /// Unlike the other paths here this one starts with a slash and sits under the options
        /// route rather than qualedor; the student comes from the default context because no student id
        /// is taken.
        /// </summary>
        public async Task<ICollection<OptionDTO>> GetOptionsAsync(Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            return await _serviceExecutor.GetAsync<ICollection<OptionDTO>>($"/api/v1/options/activesetupsmcas/{context.StudentId}", context.ServiceToken);
        }
        #endregion
    }
}
