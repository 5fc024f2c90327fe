using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.AppServices;

/// <summary>
/// The app PIN, one for each user type.
/// </summary>
public interface IPinService
{
    bool HasPin(UserType userType);

    string GetPin(UserType userType);

    void SetPin(string pin, UserType userType);
}
