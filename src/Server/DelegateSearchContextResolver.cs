/*
 * Adapters that turn a delegate into a search context resolver, in a sync and an async variant.
 * Each stores the service provider it was built with. On GetContext, it hands the index name, that
 * provider and, for the async one, the cancellation token to the delegate, then returns whatever
 * the delegate returns. A null result means the delegate has no context for that index, as the
 * per-index wrappers in SearchApiOptions produce for other names.
 */
using Cyriren.Search.Api;
using Cyriren.SearchEngine;

namespace Cyriren.Search.Server;

class DelegateSearchContextResolver : ISearchContextResolver
{
    private readonly IServiceProvider _serviceProvider;
    private readonly Func<string, IServiceProvider, ISearchContext?> _resolverDelegate;

    public DelegateSearchContextResolver(IServiceProvider serviceProvider, Func<string, IServiceProvider, ISearchContext?> resolverDelegate)
    {
        _serviceProvider = serviceProvider;
        _resolverDelegate = resolverDelegate;
    }

    public ISearchContext? GetContext(string indexName)
    {
        return _resolverDelegate.Invoke(indexName, _serviceProvider);
    }
}

class AsyncDelegateSearchContextResolver : IAsyncSearchContextResolver
{
    private readonly IServiceProvider _serviceProvider;
    private readonly Func<string, IServiceProvider, CancellationToken, Task<ISearchContext?>> _resolverDelegate;

    public AsyncDelegateSearchContextResolver(IServiceProvider serviceProvider, Func<string, IServiceProvider, CancellationToken, Task<ISearchContext?>> resolverDelegate)
    {
        _serviceProvider = serviceProvider;
        _resolverDelegate = resolverDelegate;
    }

    public Task<ISearchContext?> GetContext(string indexName, CancellationToken cancellationToken)
    {
        return _resolverDelegate.Invoke(indexName, _serviceProvider, cancellationToken);
    }
}
