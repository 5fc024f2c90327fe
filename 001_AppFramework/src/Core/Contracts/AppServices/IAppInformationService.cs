namespace AppFramework.Core.Contracts.AppServices;

public interface IAppInformationService
{
    /// <summary>
    /// False when the app's version is below the minimum version the app must have.
    /// </summary>
    Task<bool> ValidateMinimumAppVersion();
}
