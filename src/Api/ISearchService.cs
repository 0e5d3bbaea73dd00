/*
 * Declares the search operations the API offers. Each takes a request that names an index and
 * returns its response asynchronously. Cancellation tokens default to none, so callers may omit
 * them.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Cyriren.Search.Api;

internal interface ISearchService
{
    /// <summary>
    /// Implemented by SearchService, which resolves the named index's context before each
    /// operation.
    /// </summary>
    Task<SearchDocumentsResponse> SearchDocuments(SearchDocumentsRequest request, CancellationToken cancellationToken = default);

    Task<LoadDocumentsResponse> LoadDocuments(LoadDocumentsRequest request, CancellationToken cancellationToken = default);

    Task<CountDocumentsResponse> CountDocuments(CountDocumentsRequest request, CancellationToken cancellationToken = default);

    Task<TokensByNamesResponse> TokensByNames(TokensByNamesRequest request, CancellationToken cancellationToken = default);

    Task<SearchTokensResponse> SearchTokens(SearchTokensRequest request, CancellationToken cancellationToken = default);

    Task<LoadTokenDefinitionsResponse> LoadTokenDefinitions(LoadTokenDefinitionsRequest request, CancellationToken cancellationToken = default);
}
