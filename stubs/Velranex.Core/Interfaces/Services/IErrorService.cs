// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Threading.Tasks;
using Velranex.Core.Models.General;

namespace Velranex.Core.Interfaces.Services;

public interface IErrorService
{
    Task ProcessCallbacks(BackendResult result, BackendResultDelegate onSuccess, BackendResultDelegate onLogicError,
        BackendResultDelegate onSyntaxError, BackendResultDelegate onUnspecifiedError);
}
