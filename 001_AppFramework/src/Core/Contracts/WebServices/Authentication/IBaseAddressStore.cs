using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.WebServices.Authentication;

/// <summary>
/// The base address of a school's server, asked of the directory server once and then kept.
/// </summary>
public interface IBaseAddressStore
{
    /// <summary>
    /// Null or empty when the school is not served. refresh asks the directory server again.
    /// </summary>
    Task<string> GetBaseAddressAsync(int schoolId, UserType userType = UserType.Parent, bool refresh = false);
}
