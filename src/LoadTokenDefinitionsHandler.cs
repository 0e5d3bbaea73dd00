/*
 * Maps a POST endpoint at the prefix plus 'tokenDefinitions' that passes the bound
 * LoadTokenDefinitionsRequest to ISearchService and returns the token definitions as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Cyriren.Search.Api;

namespace Cyriren.Search;

//Загрузить определения токенов
class LoadTokenDefinitionsHandler : SearchHttpRequestHandler
{
    public override void Map(WebApplication app, string routePrefix, bool requireAuthorization)
    {
        // The route comes from SearchRoutes, the same constant HttpSearchEngineProvider posts to,
        // which keeps client and server paired.
        string endPointRoute = routePrefix + SearchRoutes.TokenDefinitions;
        var routeBuilder = app.MapPost(endPointRoute, async ([FromBody] LoadTokenDefinitionsRequest request, ISearchService searchService, CancellationToken cancellation) =>
        {
            var response = await searchService.LoadTokenDefinitions(request, cancellation);
            return response;
        });

        if (requireAuthorization)
            routeBuilder.RequireAuthorization();
    }
}
