// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Shared.General;

namespace Velranex.Core.Services;

/// <summary>
/// One in-memory store per storage type, standing in for the browser's local and session storage.
/// </summary>
public class StorageServiceFactory : IStorageServiceFactory
{
    private readonly ConcurrentDictionary<StorageType, IStorageService> stores = new();

    public IStorageService GetStorageService(StorageType storageType = StorageType.LocalStorage)
    {
        return stores.GetOrAdd(storageType, _ => new MemoryStorageService());
    }

    private class MemoryStorageService : IStorageService
    {
        private readonly ConcurrentDictionary<string, object> items = new();

        public Task<T> GetItem<T>(string key)
        {
            return Task.FromResult(items.TryGetValue(key, out object value) && value is T item ? item : default);
        }

        public Task SetItem<T>(string key, T value)
        {
            items[key] = value;
            return Task.CompletedTask;
        }

        public Task RemoveItem(string key)
        {
            items.TryRemove(key, out _);
            return Task.CompletedTask;
        }
    }
}
