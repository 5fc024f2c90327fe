namespace AppFramework.Core.Contracts.Persistence;

/// <summary>
/// Key/value settings kept on the device.
/// </summary>
public interface IPersistenceService
{
    T Get<T>(string key, T defaultValue);

    void Set<T>(string key, T value);

    /// <summary>
    /// Removes every stored value, the objects of the persistent object store included.
    /// </summary>
    void Clear();
}
