// Small replacement of the maker's core library Velranex.Core, which cannot be had.
namespace Velranex.Core.Models.Technical.Query;

public enum FilterType
{
    Equal
}
