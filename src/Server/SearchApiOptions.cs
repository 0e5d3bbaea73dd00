using Microsoft.Extensions.DependencyInjection;
using Cyriren.Search.Api;
using Cyriren.SearchEngine;
using System.Reflection;

namespace Cyriren.Search.Server;

/// <summary>
/// Collects context resolvers while AddSearchApiServices runs. Each Use call adds a registration;
/// none replaces an earlier one.
/// </summary>
public class SearchApiOptions
{
    private readonly IServiceCollection _services;

    internal SearchApiOptions(IServiceCollection services)
    {
        _services = services;
    }

    /// <summary>
    /// Устанавливает обработчик, возвращающий объект контекста по имени поискового индекса
    /// </summary>
    /// <param name="resolverDelegate">
    /// parameter1 - name of search index, can be used when many search context processes server queries.
    /// parameter2 - IServiceProvider for resolving necessary services.
    /// </param>
    /// <returns></returns>
    public SearchApiOptions UseContextResolver(
        Func<string, IServiceProvider, ISearchContext?> resolverDelegate)
    {
        // Registered as transient, so each resolution creates a new resolver that wraps the
        // provider of the current scope.
        _services.AddTransient<ISearchContextResolver>(sp => new DelegateSearchContextResolver(sp, resolverDelegate));
        return this;
    }

    /// <summary>
    /// Устанавливает обработчик, возвращающий объект контекста по имени поискового индекса
    /// </summary>
    /// <param name="resolverDelegate">
    /// parameter1 - name of search index, can be used when many search context processes server queries.
    /// parameter2 - IServiceProvider for resolving necessary services.
    /// </param>
    /// <returns></returns>
    public SearchApiOptions UseAsyncContextResolver(
        Func<string, IServiceProvider, CancellationToken, Task<ISearchContext?>> resolverDelegate)
    {
        _services.AddTransient<IAsyncSearchContextResolver>(sp => new AsyncDelegateSearchContextResolver(sp, resolverDelegate));
        return this;
    }

    /// <summary>
    /// Устанавливает обработчик, возвращающий объект контекста
    /// </summary>
    /// <param name="indexName">Имя поискового индекса, для которого будет вызван обработчик</param>
    /// <param name="resolverDelegate">
    /// parameter1 - IServiceProvider for resolving necessary services.
    /// </param>
    /// <returns></returns>
    public SearchApiOptions UseContextResolver(string indexName,
        Func<IServiceProvider, ISearchContext?> resolverDelegate)
    {
        // The index name is compared with case-sensitive ordinal equality. Any other name yields
        // null, leaving the request to other resolvers.
        _services.AddTransient<ISearchContextResolver>(
                sp => new DelegateSearchContextResolver(sp,
                    (string index, IServiceProvider x) => indexName == index ? resolverDelegate(x) : null));
        return this;
    }

    /// <summary>
    /// Устанавливает обработчик, возвращающий объект контекста
    /// </summary>
    /// <param name="indexName">Имя поискового индекса, для которого будет вызван обработчик</param>
    /// <param name="resolverDelegate">
    /// parameter1 - IServiceProvider for resolving necessary services.
    /// </param>
    /// <returns></returns>
    public SearchApiOptions UseAsyncContextResolver(string indexName,
        Func<IServiceProvider, CancellationToken, Task<ISearchContext?>> resolverDelegate)
    {
        // For other indexes this returns a completed task holding null rather than a null task, so
        // awaiting it is always valid.
        _services.AddTransient<IAsyncSearchContextResolver>(sp => new AsyncDelegateSearchContextResolver(sp, 
            (string index, IServiceProvider x, CancellationToken cancellationToken) =>
                indexName == index
                    ? resolverDelegate(x, cancellationToken)
                    : Task.FromResult<ISearchContext?>(null)));
        return this;
    }

    /// <summary>
    /// T is created by the container, so its constructor dependencies must be registered too.
    /// </summary>
    public SearchApiOptions UseContextResolver<T>() where T : class, ISearchContextResolver
    {
        _services.AddTransient<ISearchContextResolver, T>();
        return this;
    }

    public SearchApiOptions UseAsyncContextResolver<T>() where T : class, IAsyncSearchContextResolver
    {
        _services.AddTransient<IAsyncSearchContextResolver, T>();
        return this;
    }

    /// <summary>
    /// Использует контекст поиска в указанной сборке
    /// </summary>
    /// <param name="assembly"></param>
    /// <returns></returns>
    public SearchApiOptions UseContextResolversFromAssembly(Assembly assembly)
    {
        // Only ISearchContextResolver types are picked up. IAsyncSearchContextResolver
        // implementations in the assembly must be added with UseAsyncContextResolver<T>.
        foreach (var objectType in assembly.GetTypes())
        {
            if (objectType.IsInterface)
                continue;
            if (objectType.IsAbstract)
                continue;

            if (objectType.GetInterfaces().Any(x => x == typeof(ISearchContextResolver)))
            {
                // Calling this twice with the same assembly registers each resolver twice.
                _services.AddTransient(typeof(ISearchContextResolver), objectType);
            }
        }
        return this;
    }
}
