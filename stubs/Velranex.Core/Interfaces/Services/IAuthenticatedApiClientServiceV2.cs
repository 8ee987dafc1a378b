// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Velranex.Core.Models.General;

namespace Velranex.Core.Interfaces.Services;

public interface IAuthenticatedApiClientServiceV2
{
    Task<BackendResult> SendAuthenticatedRequest(HttpMethod method, List<string> paths,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null);

    Task<BackendResult<TResult>> SendAuthenticatedRequest<TResponse, TResult>(HttpMethod method, List<string> paths,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null);

    Task<BackendResult> SendAuthenticatedJsonRequest(HttpMethod method, List<string> paths, object body,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null);

    Task<BackendResult<TResult>> SendAuthenticatedJsonRequest<TResponse, TResult>(HttpMethod method, List<string> paths, object body,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null);
}
