using AppFramework.Core.Contracts.Persistence;

namespace AppFramework.AppServices;

/// <summary>
/// Key/value settings kept in the device's preferences (Essentials Preferences).
/// </summary>
public class EssentialsPersistenceService : IPersistenceService
{
    public T Get<T>(string key, T defaultValue)
    {
        return Preferences.Default.Get(key, defaultValue);
    }

    public void Set<T>(string key, T value)
    {
        Preferences.Default.Set(key, value);
    }

    /// <summary>
    /// Removes every preference, and with them the PIN and biometric choices kept here.
    /// </summary>
    public void Clear()
    {
        Preferences.Default.Clear();
    }
}
