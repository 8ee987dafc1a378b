// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Threading.Tasks;

namespace Velranex.Core.Interfaces.Services;

public interface IStorageService
{
    Task<T> GetItem<T>(string key);
    Task SetItem<T>(string key, T value);
    Task RemoveItem(string key);
}
