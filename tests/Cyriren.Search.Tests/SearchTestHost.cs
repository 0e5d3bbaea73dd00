/*
 * Supplies the API tests with a new context per host, a TestServer application that serves it as
 * index "test" under a chosen route, and an HTTP search client bound to that server. Tests call
 * StartAsync, then CreateClient, and dispose the app afterwards.
 */
using Cyriren.Search.Api;
using Cyriren.Search.Server;
using Cyriren.SearchEngine;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;

namespace Cyriren.Search.Tests;

//Веб-приложение на TestServer, отдающее индекс "test" из трех документов
internal static class SearchTestHost
{
    /// <summary>
    /// The ids are random per run but static, so tests refer to documents by position.
    /// </summary>
    public static readonly Guid[] Ids = [Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()];

    public static SearchContext CreateContext()
    {
        var context = new SearchContext([new ("author", "Автор"), new ("pages", "Страниц"), new ("price", "Цена")]);
        context.AddDocument(Ids[0], new (2026, 1, 1), [new () { Name = "author", StringValue = "Ivanov" }, new () { Name = "pages", NumberValue = 12 }, new () { Name = "price", DecimalValue = 10.5m }]);
        context.AddDocument(Ids[1], new (2026, 2, 1), [new () { Name = "author", StringValue = "Petrova" }, new () { Name = "pages", NumberValue = 4 }]);
        context.AddDocument(Ids[2], new (2026, 3, 1), [new () { Name = "author", StringValue = "Ivanov" }, new () { Name = "pages", NumberValue = 30 }, new () { Name = "price", DecimalValue = 10.5m }]);
        return context;
    }

    public static async Task<WebApplication> StartAsync(string route = "api/search", bool requireAuthorization = false, Action<IServiceCollection>? configureServices = null)
    {
        var context = CreateContext();
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        builder.Services.AddSearchApiServices(options => options.UseContextResolver("test", _ => context));
        // Extra services are added after the search API services and before Build, so a test can
        // add the authentication the endpoints will use.
        configureServices?.Invoke(builder.Services);
        var app = builder.Build();
        app.UseSearchApi(route, requireAuthorization);
        await app.StartAsync();
        return app;
    }

    public static HttpSearchEngineProvider CreateClient(WebApplication app, string? route = "api/search")
    {
        // The factory yields a new in-memory HttpClient on each call. A null route is passed
        // through unchanged, and the root-route test depends on this.
        return new (() => app.GetTestClient(), route);
    }
}
