/*
 * Extends the base token provider with a call returning a sequence of access tokens for an email
 * and a BRANELORPassword.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Models.Environment;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.Environment
{
    public interface IAccessTokenProvider : IAccessTokenProviderBase
	{
		Task<IEnumerable<AccessToken>> GetAccessTokensAsync(string email, BRANELORPassword password);
	}
}
