/*
 * Checks how the search service chooses a context for an index name from the resolvers in its
 * options, calling ISearchService from a plain service container with no web host. Each context
 * carries one definition named after the resolver that made it, and ResolvedName reads that name
 * back.
 */
using Cyriren.Search.Api;
using Cyriren.Search.Server;
using Cyriren.SearchEngine;
using Microsoft.Extensions.DependencyInjection;

namespace Cyriren.Search.Tests;

public class SearchContextResolverTests
{
    [Fact]
    public async Task SyncResolversComeFirstAndFirstNonNullContextWins()
    {
        // "sync" wins even though the async resolver is registered first and the catch-all returns
        // null: sync resolvers are asked before async ones, null answers are passed over, and the
        // "later" resolver is never reached.
        var service = CreateService(options => options
            .UseAsyncContextResolver("test", (_, _) => Task.FromResult<ISearchContext?>(Named("async")))
            .UseContextResolver((_, _) => null)
            .UseContextResolver("test", _ => Named("sync"))
            .UseContextResolver("test", _ => Named("later")));

        Assert.Equal("sync", await ResolvedName(service, "test"));
    }

    [Fact]
    public async Task FailingResolverIsPassedOverAndItsExceptionSurfacesOnlyWhenNoneResolves()
    {
        // For "test", both throwing resolvers are passed over. For "other", none answers, so the
        // first exception, "first" from the sync resolver, surfaces instead of "second".
        var service = CreateService(options => options
            .UseContextResolver((_, _) => throw new InvalidOperationException("first"))
            .UseAsyncContextResolver((_, _, _) => throw new InvalidOperationException("second"))
            .UseAsyncContextResolver("test", (_, _) => Task.FromResult<ISearchContext?>(Named("async"))));
        var unresolving = CreateService(options => options.UseContextResolver("test", _ => Named("sync")));

        Assert.Equal("async", await ResolvedName(service, "test"));
        Assert.Equal("first", (await Assert.ThrowsAsync<InvalidOperationException>(() => ResolvedName(service, "other"))).Message);
        // With nothing thrown to rethrow, an unresolved name gives a plain Exception with this
        // message.
        Assert.Equal("SearchContext for index other is not resolved.", (await Assert.ThrowsAsync<Exception>(() => ResolvedName(unresolving, "other"))).Message);
    }

    [Fact]
    public async Task ResolverTypesAreCreatedByTheContainer()
    {
        // AssemblyResolver, a private nested class, is found by scanning this assembly, while
        // AsyncTypeResolver is registered by its type.
        var service = CreateService(options => options
            .UseContextResolversFromAssembly(typeof(SearchContextResolverTests).Assembly)
            .UseAsyncContextResolver<AsyncTypeResolver>());

        Assert.Equal("assembly", await ResolvedName(service, "assembly"));
        Assert.Equal("async type", await ResolvedName(service, "async type"));
    }

    private static ISearchService CreateService(Action<SearchApiOptions> options)
    {
        return new ServiceCollection().AddSearchApiServices(options).BuildServiceProvider().GetRequiredService<ISearchService>();
    }

    //Контекст с одним определением токена, по имени которого видно, какой резолвер сработал
    private static SearchContext Named(string name)
    {
        return new ([new (name, name)]);
    }

    private static async Task<string> ResolvedName(ISearchService service, string indexName)
    {
        var response = await service.LoadTokenDefinitions(new () { IndexName = indexName });
        return response.TokenDefinitions[0].Name;
    }

    private class AssemblyResolver : ISearchContextResolver
    {
        /// <summary>
        /// Returning null for other names lets the service try the next resolver; null! only
        /// satisfies the non-nullable return type.
        /// </summary>
        public ISearchContext GetContext(string indexName) => indexName == "assembly" ? Named(indexName) : null!;
    }

    private class AsyncTypeResolver : IAsyncSearchContextResolver
    {
        public Task<ISearchContext> GetContext(string indexName, CancellationToken cancellationToken) => Task.FromResult<ISearchContext>(indexName == "async type" ? Named(indexName) : null!);
    }
}
