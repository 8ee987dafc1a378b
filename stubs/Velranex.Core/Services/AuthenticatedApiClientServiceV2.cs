// Small replacement of the maker's core library Velranex.Core, which cannot be had.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using AutoMapper;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Shared.General;

namespace Velranex.Core.Services;

/// <summary>
/// Sends requests to the back end through an HttpClient that the caller configures (base address;
/// sign-in is not part of this replacement), and turns each answer into a BackendResult. A back end
/// that cannot be reached, or a body that cannot be read as TResponse, is an unspecified error.
/// </summary>
public class AuthenticatedApiClientServiceV2 : IAuthenticatedApiClientServiceV2
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly HttpClient httpClient;
    private readonly IMapper mapper;

    public AuthenticatedApiClientServiceV2(HttpClient httpClient, IMapper mapper)
    {
        this.httpClient = httpClient;
        this.mapper = mapper;
    }

    public async Task<BackendResult> SendAuthenticatedRequest(HttpMethod method, List<string> paths,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null)
    {
        return await Send<object, object>(method, paths, null, headers, queryParams, false);
    }

    public Task<BackendResult<TResult>> SendAuthenticatedRequest<TResponse, TResult>(HttpMethod method, List<string> paths,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null)
    {
        return Send<TResponse, TResult>(method, paths, null, headers, queryParams, true);
    }

    public async Task<BackendResult> SendAuthenticatedJsonRequest(HttpMethod method, List<string> paths, object body,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null)
    {
        return await Send<object, object>(method, paths, JsonContent.Create(body, options: JsonOptions), headers, queryParams, false);
    }

    public Task<BackendResult<TResult>> SendAuthenticatedJsonRequest<TResponse, TResult>(HttpMethod method, List<string> paths, object body,
        Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null)
    {
        return Send<TResponse, TResult>(method, paths, JsonContent.Create(body, options: JsonOptions), headers, queryParams, true);
    }

    private async Task<BackendResult<TResult>> Send<TResponse, TResult>(HttpMethod method, List<string> paths, HttpContent content,
        Dictionary<string, string> headers, Dictionary<string, string> queryParams, bool readData)
    {
        BackendResult<TResult> result = new();
        string url = string.Join("/", paths.Where(path => !string.IsNullOrEmpty(path)));
        if (queryParams?.Count > 0)
        {
            url += "?" + string.Join("&", queryParams.Select(query => $"{Uri.EscapeDataString(query.Key)}={Uri.EscapeDataString(query.Value ?? string.Empty)}"));
        }

        using HttpRequestMessage request = new(method, url) { Content = content };
        foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
        {
            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        try
        {
            using HttpResponseMessage response = await httpClient.SendAsync(request);
            if (!response.IsSuccessStatusCode)
            {
                await ReadError(response, result);
                return result;
            }

            result.IsSuccessful = true;
            result.Type = ApiResultType.Success;
            if (readData && typeof(TResponse) == typeof(Stream))
            {
                MemoryStream stream = new();
                await response.Content.CopyToAsync(stream);
                stream.Position = 0;
                result.ContentType = response.Content.Headers.ContentType?.MediaType;
                result.ContentFileName = response.Content.Headers.ContentDisposition?.FileNameStar
                    ?? response.Content.Headers.ContentDisposition?.FileName?.Trim('"');
                result.Data = (TResult)(object)stream;
            }
            else if (readData)
            {
                string text = await response.Content.ReadAsStringAsync();
                TResponse data = string.IsNullOrWhiteSpace(text) ? default : JsonSerializer.Deserialize<TResponse>(text, JsonOptions);
                result.Data = typeof(TResponse) == typeof(TResult) ? (TResult)(object)data : mapper.Map<TResult>(data);
            }
        }
        catch (Exception exception) when (exception is HttpRequestException or JsonException)
        {
            result.IsSuccessful = false;
            result.Type = ApiResultType.UnspecifiedError;
            result.Message = exception.Message;
        }
        return result;
    }

    /// <summary>
    /// Reads { "type": "...", "message": "..." } from a failed answer; without one, 400 is a syntax
    /// error and anything else unspecified.
    /// </summary>
    private static async Task ReadError(HttpResponseMessage response, BackendResult result)
    {
        result.IsSuccessful = false;
        result.Type = response.StatusCode == HttpStatusCode.BadRequest ? ApiResultType.SyntaxError : ApiResultType.UnspecifiedError;
        result.Message = response.ReasonPhrase;
        try
        {
            ErrorBody error = await response.Content.ReadFromJsonAsync<ErrorBody>(JsonOptions);
            if (Enum.TryParse(error?.Type, out ApiResultType type))
            {
                result.Type = type;
                result.Message = error.Message;
            }
        }
        catch (JsonException)
        {
        }
    }

    private class ErrorBody
    {
        public string Type { get; set; }
        public string Message { get; set; }
    }
}
