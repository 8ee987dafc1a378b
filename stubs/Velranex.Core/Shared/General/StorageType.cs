// Small replacement of the maker's core library Velranex.Core, which cannot be had.
namespace Velranex.Core.Shared.General;

public enum StorageType
{
    LocalStorage,
    SessionStorage
}
