// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Collections.Generic;

namespace Velranex.Core.Dtos.General;

/// <summary>
/// Member path -> new value.
/// </summary>
public class PatchData : Dictionary<string, object>
{
}
