/*
 * Maps a POST endpoint that binds the JSON body to CountDocumentsRequest, forwards it to the
 * request's ISearchService and returns the count response as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Cyriren.Search.Api;

namespace Cyriren.Search;

//Подсчитать количество документов удовлетворяющих выражению
class CountDocumentsHandler : SearchHttpRequestHandler
{
    public override void Map(WebApplication app, string routePrefix, bool requireAuthorization)
    {
        // routePrefix is empty or ends with '/', as UseSearchApi prepares it, so it is joined
        // without a separator.
        string endPointRoute = routePrefix + SearchRoutes.CountDocuments;
        var routeBuilder = app.MapPost(endPointRoute, async ([FromBody] CountDocumentsRequest request, ISearchService searchService, CancellationToken cancellation) =>
        {
            var response = await searchService.CountDocuments(request, cancellation);
            return response;
        });

        if (requireAuthorization)
            routeBuilder.RequireAuthorization();
    }
}
