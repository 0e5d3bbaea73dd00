/*
 * Maps a POST endpoint at the prefix plus 'tokensByNames' that binds TokensByNamesRequest from the
 * body, hands it to ISearchService and returns the tokens found as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Cyriren.Search.Api;

namespace Cyriren.Search;

//Загрузить токены по именам
class LoadTokensByNamesHandler : SearchHttpRequestHandler
{
    public override void Map(WebApplication app, string routePrefix, bool requireAuthorization)
    {
        string endPointRoute = routePrefix + SearchRoutes.TokensByNames;
        var routeBuilder = app.MapPost(endPointRoute, async ([FromBody] TokensByNamesRequest request, ISearchService searchService, CancellationToken cancellation) =>
        {
            var response = await searchService.TokensByNames(request, cancellation);
            return response;
        });

        // Authorization is added only when the flag is set; otherwise the endpoint is open.
        if (requireAuthorization)
            routeBuilder.RequireAuthorization();
    }
}
