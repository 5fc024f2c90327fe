namespace AppFramework.Core.Contracts.Persistence;

/// <summary>
/// Objects kept on the device until replaced. An object is stored as JSON under its key, so it can
/// be read back as any type of the same shape.
/// </summary>
public interface IPersistentObjectStore
{
    bool HasObject<T>(string key);

    /// <summary>
    /// Throws KeyNotFoundException when nothing is stored under the key.
    /// </summary>
    T GetObject<T>(string key);

    void InsertObject<T>(string key, T value);
}
