/*
 * A thread-safe in-memory cache. Start must run first because it creates the dictionary, and every
 * read goes through TryGetEntry, which checks the expiry and removes an entry that has expired. An
 * insert overwrites any entry under the same key, and an expired entry that is never asked for
 * again stays in memory.
 */
using System.Collections.Concurrent;
using AppFramework.Core.Contracts.Persistence;

namespace AppFramework.Core.Persistence;

/// <summary>
/// Keeps objects in memory until their expiry time, for as long as the app runs. An expired object
/// is dropped when it is next asked for.
/// </summary>
public class CacheObjectStore : ICacheObjectStore
{
    private ConcurrentDictionary<string, CacheEntry> _entries;

    public string ApplicationName { get; private set; }

    public void Start(string applicationName)
    {
        ApplicationName = applicationName;
        // Calling Start again replaces the dictionary and drops every cached object.
        _entries = new ConcurrentDictionary<string, CacheEntry>();
    }

    public Task<bool> HasObjectAsync<T>(string key)
    {
        return Task.FromResult(TryGetEntry(key, out _));
    }

    public Task<T> GetObjectAsync<T>(string key)
    {
        if (!TryGetEntry(key, out var entry))
        {
            throw new KeyNotFoundException($"No object is cached under {key}");
        }

        // The cast throws InvalidCastException when the entry was stored as an unrelated type.
        return Task.FromResult((T)entry.Value);
    }

    public Task InsertObjectAsync<T>(string key, T value, DateTimeOffset absoluteExpiration)
    {
        Entries[key] = new CacheEntry(value, absoluteExpiration);
        return Task.CompletedTask;
    }

    private ConcurrentDictionary<string, CacheEntry> Entries =>
        _entries ?? throw new InvalidOperationException($"{nameof(CacheObjectStore)}.{nameof(Start)} has not been called");

    private bool TryGetEntry(string key, out CacheEntry entry)
    {
        if (!Entries.TryGetValue(key, out entry))
        {
            return false;
        }

        // The expiry moment itself already counts as expired, for example an entry that expires at
        // the current time is removed.
        if (entry.AbsoluteExpiration <= DateTimeOffset.Now)
        {
            Entries.TryRemove(key, out _);
            return false;
        }

        return true;
    }

    private record CacheEntry(object? Value, DateTimeOffset AbsoluteExpiration);
}
