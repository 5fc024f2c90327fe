using AppFramework.Core.Contracts.Persistence;
using Newtonsoft.Json;

namespace AppFramework.Core.Persistence;

/// <summary>
/// Keeps each object as a JSON string in the persistence service under its key, so clearing the
/// persistence service clears the objects too.
/// </summary>
public class PersistentObjectStore : IPersistentObjectStore
{
    private readonly IPersistenceService _persistenceService;

    public PersistentObjectStore(IPersistenceService persistenceService)
    {
        _persistenceService = persistenceService;
    }

    public bool HasObject<T>(string key)
    {
        return _persistenceService.Get<string>(key, null) != null;
    }

    public T GetObject<T>(string key)
    {
        var json = _persistenceService.Get<string>(key, null);
        if (json == null)
        {
            throw new KeyNotFoundException($"No object is stored under {key}");
        }

        return JsonConvert.DeserializeObject<T>(json);
    }

    public void InsertObject<T>(string key, T value)
    {
        _persistenceService.Set(key, JsonConvert.SerializeObject(value));
    }
}
