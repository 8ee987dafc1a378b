// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Collections.Generic;

namespace Velranex.Core.Dtos.Eeszt;

public class GetEesztStatusDto
{
    public string EesztId { get; set; }
    public List<GetEesztStatusMessageDto> Messages { get; set; }
}
