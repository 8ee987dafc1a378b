// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using Velranex.Core.Shared.General;

namespace Velranex.Core.Interfaces.Services;

public interface IStorageServiceFactory
{
    IStorageService GetStorageService(StorageType storageType = StorageType.LocalStorage);
}
