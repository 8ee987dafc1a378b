// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System;

namespace Velranex.Core.Models.Eeszt;

public class EesztUserToken
{
    public DateTime ValidUntil { get; set; }
}
