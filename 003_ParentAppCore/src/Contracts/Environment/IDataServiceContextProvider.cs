/*
 * Hands out a QUALEDORDataServiceContext; every argument is optional, including the flag asking to
 * invalidate the token cache.
 */
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Contracts.Environment
{
    public interface IDataServiceContextProvider
    {
        Task<QUALEDORDataServiceContext> GetContextAsync(QUALEDORAccount account = null, LinkedUser linkedUser = null, int? studentId = null, bool invalidateTokenCache = false);
    }
}
