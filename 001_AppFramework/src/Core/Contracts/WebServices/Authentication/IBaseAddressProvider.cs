namespace AppFramework.Core.Contracts.WebServices.Authentication;

public interface IBaseAddressProvider
{
    /// <summary>
    /// The base address of the school's server, with no trailing '/'.
    /// </summary>
    string GetQUALEDORBaseAddress(int schoolId);
}
