// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using Velranex.Core.Shared.General;

namespace Velranex.Core.Models.General;

public class BackendResult
{
    public bool IsSuccessful { get; set; }
    public ApiResultType Type { get; set; }
    public string Message { get; set; }
    public string ContentType { get; set; }
    public string ContentFileName { get; set; }
}
