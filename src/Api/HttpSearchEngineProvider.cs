/*
 * Client-side search service that sends each call as a JSON POST to a remote search API and turns
 * the JSON reply back into the typed response. Every public method passes its request and a route
 * name from SearchRoutes to SendPostRequest. SendPostRequest builds the URL from the optional
 * route prefix, serializes with the shared camelCase options, checks the status code and then
 * deserializes the body. A new HttpClient is taken from the supplied factory on each call.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Cyriren.SearchEngine;

namespace Cyriren.Search.Api;

/*Прокси объект для выполнения поиска и чтения объектов на удаленной машине*/
class HttpSearchEngineProvider : ISearchService
{
    /// <summary>
    /// Called once per request to get a client; the provider holds no client of its own.
    /// </summary>
    private readonly Func<HttpClient> _createHttpClient;
    private readonly JsonSerializerOptions _jsonOptions;
    private string? _searchRoute;

    public HttpSearchEngineProvider(Func<HttpClient> createHttpClient, string? searchRoute = null)
    {
        _searchRoute = searchRoute;
        // A non-empty prefix is made to end with '/', so 'api/search' plus 'countDocuments' gives
        // 'api/search/countDocuments'; a null or empty prefix leaves routes bare, and they resolve
        // against the client's base address.
        if (!string.IsNullOrEmpty(_searchRoute))
        {
            if (!_searchRoute.EndsWith('/'))
                _searchRoute += "/";
        }

        _createHttpClient = createHttpClient;
        // Same settings as SearchHttpRequestHandler.JsonOptions: camelCase names, case-insensitive
        // reading, and enums written as their names.
        _jsonOptions = new JsonSerializerOptions
        {
            IgnoreReadOnlyProperties = true, 
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase, 
            PropertyNameCaseInsensitive = true
        };
        _jsonOptions.Converters.Add(new JsonStringEnumConverter());
    }

    private HttpClient CreateHttpClient()
    {
        return _createHttpClient();
    }

    private string GetRoute(string route)
    {
        if (string.IsNullOrEmpty(_searchRoute)) 
            return route;
        return _searchRoute + route;
    }

    public Task<CountDocumentsResponse> CountDocuments(CountDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        return SendPostRequest<CountDocumentsResponse>(request, SearchRoutes.CountDocuments, cancellationToken);
    }

    public Task<LoadDocumentsResponse> LoadDocuments(LoadDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        return SendPostRequest<LoadDocumentsResponse>(request, SearchRoutes.LoadDocuments, cancellationToken);
    }

    public Task<LoadTokenDefinitionsResponse> LoadTokenDefinitions(LoadTokenDefinitionsRequest request, CancellationToken cancellationToken = default)
    {
        return SendPostRequest<LoadTokenDefinitionsResponse>(request, SearchRoutes.TokenDefinitions, cancellationToken);
    }

    public Task<SearchDocumentsResponse> SearchDocuments(SearchDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        return SendPostRequest<SearchDocumentsResponse>(request, SearchRoutes.SearchDocuments, cancellationToken);
    }

    public Task<SearchTokensResponse> SearchTokens(SearchTokensRequest request, CancellationToken cancellationToken = default)
    {
        return SendPostRequest<SearchTokensResponse>(request, SearchRoutes.SearchTokens, cancellationToken);
    }

    public Task<TokensByNamesResponse> TokensByNames(TokensByNamesRequest request, CancellationToken cancellationToken = default)
    {
        return SendPostRequest<TokensByNamesResponse>(request, SearchRoutes.TokensByNames, cancellationToken);
    }

    private async Task<T> SendPostRequest<T>(object request, string endpoint, CancellationToken cancellationToken)
    {
        var client = CreateHttpClient();
        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, GetRoute(endpoint));

        // The body is the request serialized with the shared options and sent as UTF-8
        // application/json.
        requestMessage.Content = new StringContent(JsonSerializer.Serialize(request, _jsonOptions), Encoding.UTF8, "application/json");
        using var response = await client.SendAsync(requestMessage, cancellationToken);
        // A non-success status throws before the body is read, and the exception message holds
        // only the reason phrase.
        HandleError(response);//может возникнуть исключение

        var responseString = await response.Content.ReadAsStringAsync(cancellationToken);
        var result = JsonSerializer.Deserialize<T>(responseString, _jsonOptions);
        // A body of JSON null deserializes to null, and the raw body text is put into the
        // exception message.
        if(result == null)
            throw new InvalidDataException("Неудачная попытка десериализации ответа сервера. " + responseString);
        return result;
    }

    private static void HandleError(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
            throw new Exception(response.ReasonPhrase);
    }
}
