/*
 * Maps a POST endpoint that binds SearchTokensRequest from the body, forwards it to the request's
 * ISearchService and returns the matching tokens as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Cyriren.Search.Api;

namespace Cyriren.Search;

//Поиск токенов
class SearchTokensHandler : SearchHttpRequestHandler
{
    public override void Map(WebApplication app, string routePrefix, bool requireAuthorization)
    {
        string endPointRoute = routePrefix + SearchRoutes.SearchTokens;
        var routeBuilder = app.MapPost(endPointRoute, async ([FromBody] SearchTokensRequest request, ISearchService searchService, CancellationToken cancellation) =>
        {
            var response = await searchService.SearchTokens(request, cancellation);
            return response;
        });

        // Without the flag, the route accepts unauthenticated calls.
        if (requireAuthorization)
            routeBuilder.RequireAuthorization();
    }
}
