using AppFramework.Core.Contracts.Persistence;

namespace ParentApp.Tests.Core;

/// <summary>
/// The device's key/value settings, kept in memory for the tests.
/// </summary>
public class MemoryPersistenceService : IPersistenceService
{
    private readonly Dictionary<string, object?> _values = new();

    public T Get<T>(string key, T defaultValue) => _values.TryGetValue(key, out var value) ? (T)value! : defaultValue;

    public void Set<T>(string key, T value) => _values[key] = value;

    public void Clear() => _values.Clear();
}
