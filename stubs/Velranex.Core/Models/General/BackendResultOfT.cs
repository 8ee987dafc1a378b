// Small replacement of the maker's core library Velranex.Core, which cannot be had.
namespace Velranex.Core.Models.General;

public class BackendResult<T> : BackendResult
{
    public T Data { get; set; }
}
