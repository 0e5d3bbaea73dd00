/*
 * Maps a POST endpoint that binds the JSON body to LoadDocumentsRequest, has the request's
 * ISearchService load those documents and returns them as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Cyriren.Search.Api;

namespace Cyriren.Search;

//Загрузить документы по ид и токены
class LoadDocumentsHandler : SearchHttpRequestHandler
{
    public override void Map(WebApplication app, string routePrefix, bool requireAuthorization)
    {
        string endPointRoute = routePrefix + SearchRoutes.LoadDocuments;
        var routeBuilder = app.MapPost(endPointRoute, async ([FromBody] LoadDocumentsRequest request, ISearchService searchService, CancellationToken cancellation) =>
        {
            var response = await searchService.LoadDocuments(request, cancellation);
            return response;
        });

        // When requireAuthorization is false, the route is left without an authorization
        // requirement.
        if (requireAuthorization)
            routeBuilder.RequireAuthorization();
    }
}
