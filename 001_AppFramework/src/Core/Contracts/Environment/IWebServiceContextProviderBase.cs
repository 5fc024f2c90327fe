/*
 * Builds a web service context asynchronously. The account and linked user are optional and
 * default to null.
 */
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.Environment;

public interface IWebServiceContextProviderBase
{
    Task<WebServiceContextBase> GetWebServiceContextAsync(Account account = null, LinkedUser linkedUser = null);
}
