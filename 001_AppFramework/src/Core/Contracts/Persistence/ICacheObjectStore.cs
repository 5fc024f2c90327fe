namespace AppFramework.Core.Contracts.Persistence;

/// <summary>
/// Objects kept until their expiry time, in the app's cache folder.
/// </summary>
public interface ICacheObjectStore
{
    /// <summary>
    /// Opens the cache of the named application; call once before use.
    /// </summary>
    void Start(string applicationName);

    /// <summary>
    /// True when an object that has not expired is stored under the key.
    /// </summary>
    Task<bool> HasObjectAsync<T>(string key);

    /// <summary>
    /// Throws KeyNotFoundException when nothing is stored under the key or it has expired.
    /// </summary>
    Task<T> GetObjectAsync<T>(string key);

    Task InsertObjectAsync<T>(string key, T value, DateTimeOffset absoluteExpiration);
}
