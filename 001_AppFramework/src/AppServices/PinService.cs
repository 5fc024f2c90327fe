using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.AppServices;

/// <summary>
/// One PIN for each user type, kept in the persisted settings, so resetting the app (which clears
/// them) removes it too.
/// </summary>
public class PinService : IPinService
{
    private readonly IPersistenceService _persistenceService;

    public PinService(IPersistenceService persistenceService)
    {
        _persistenceService = persistenceService;
    }

    public bool HasPin(UserType userType)
    {
        return !string.IsNullOrEmpty(GetPin(userType));
    }

    /// <summary>
    /// An empty string when no PIN is set for the user type.
    /// </summary>
    public string GetPin(UserType userType)
    {
        return _persistenceService.Get(GetPinKey(userType), string.Empty);
    }

    public void SetPin(string pin, UserType userType)
    {
        _persistenceService.Set(GetPinKey(userType), pin);
    }

    private static string GetPinKey(UserType userType) => $"Pin_{userType}";
}
