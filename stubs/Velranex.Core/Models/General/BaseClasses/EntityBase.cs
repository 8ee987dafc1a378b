// Small replacement of the maker's core library Velranex.Core, which cannot be had.
namespace Velranex.Core.Models.General.BaseClasses;

public class EntityBase
{
    public int EntryId { get; set; }
}
