/*
 * Extends the base provider with a WebServiceContext lookup whose account, linked user and student
 * id are all optional.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Contracts.Environment
{
    public interface IWebServiceContextProvider : IWebServiceContextProviderBase
    {
        Task<WebServiceContext> GetWebServiceContextAsync(QUALEDORAccount account = null, LinkedUser linkedUser = null, int? studentId = null);
    }
}
