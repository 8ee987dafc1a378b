// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Threading.Tasks;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Shared.General;

namespace Velranex.Core.Services;

/// <summary>
/// Runs the callback that matches the result's type; a null callback is skipped.
/// </summary>
public class ErrorService : IErrorService
{
    public async Task ProcessCallbacks(BackendResult result, BackendResultDelegate onSuccess, BackendResultDelegate onLogicError,
        BackendResultDelegate onSyntaxError, BackendResultDelegate onUnspecifiedError)
    {
        BackendResultDelegate callback = result.Type switch
        {
            ApiResultType.Success => onSuccess,
            ApiResultType.LogicError => onLogicError,
            ApiResultType.SyntaxError => onSyntaxError,
            _ => onUnspecifiedError
        };
        if (callback != null)
        {
            await callback(result);
        }
    }
}
