/*
 * Registers and wires up the search HTTP API. AddSearchApiServices first lets the caller configure
 * context resolvers through SearchApiOptions. Then, once per service collection, it registers
 * every concrete IHttpRequestHandler from the SearchService assembly plus a scoped SearchService.
 * UseSearchApi runs on the built application and has each resolved handler map its POST route
 * under the given prefix.
 */
using Microsoft.Extensions.DependencyInjection;
using Cyriren.Search.Api;
using Cyriren.SearchEngine;
using System.Reflection;

namespace Cyriren.Search.Server;

public static class ServiceCollectionExtensionMethods
{
    //Регистрирует сервис, необходимый для предоставления API поиска
    public static IServiceCollection AddSearchApiServices(this IServiceCollection services, Action<SearchApiOptions> optionsBuilder)
    {
        var options = new SearchApiOptions(services);
        // The options callback runs on every call, so calling this twice adds the resolvers twice
        // while the handlers and the service are added once.
        optionsBuilder(options);

        // Предотвратить повторную регистрацию служб
        if (!IsSearchServicesAlreadyRegistered(services))
        {
            AddAssemblyHttpRequestHandlers(services, typeof(SearchService).Assembly);
            services.AddScoped<ISearchService, SearchService>();
        }

        return services;
    }

    private static bool IsSearchServicesAlreadyRegistered(IServiceCollection services)
    {
        foreach (var serviceDescriptor in services)
        {
            if (serviceDescriptor.ServiceType == typeof(ISearchService))
                return true;
        }
        return false;
    }

    //Создает из сервиса IServiceProvider объекты обработчики запросов
    public static void UseSearchApi(this WebApplication app, string route, bool requireAuthorization = true)
    {
        // Trailing slashes are stripped and exactly one is added back, so 'api/search//' becomes
        // 'api/search/'. An empty or all-slash route gives an empty prefix, and routes then map at
        // the root.
        while (route.EndsWith('/'))
            route = route[..^1];

        IEnumerable<IHttpRequestHandler> handlers = app.Services.GetServices<IHttpRequestHandler>();
        route = string.IsNullOrEmpty(route) ? string.Empty : route + "/";
        foreach (var handler in handlers)
            handler.Map(app, route, requireAuthorization);
    }

    //регистарция объектов обработчиков запроса из сборки
    private static void AddAssemblyHttpRequestHandlers(this IServiceCollection services, Assembly assembly)
    {
        foreach (var objectType in assembly.GetTypes())
        {
            if (objectType.IsInterface) 
                continue;
            if (objectType.IsAbstract) 
                continue;

            if (objectType.GetInterfaces().Any(x => x == typeof(IHttpRequestHandler)))
            {
                services.AddTransient(typeof(IHttpRequestHandler), objectType);
            }
        }
    }

}
