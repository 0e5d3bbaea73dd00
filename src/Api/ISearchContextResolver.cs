/*
 * Synchronous index-to-context lookup; SearchService treats a null result as not handled and tries
 * the next resolver.
 */
using Cyriren.SearchEngine;

namespace Cyriren.Search.Api;

public interface ISearchContextResolver
{
    ISearchContext GetContext(string indexName);
}
