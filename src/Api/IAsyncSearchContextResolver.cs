/*
 * Contract for looking up the search context of an index by name asynchronously, with a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Cyriren.SearchEngine;

namespace Cyriren.Search.Api;

public interface IAsyncSearchContextResolver
{
    Task<ISearchContext> GetContext(string indexName, CancellationToken cancellationToken);
}
