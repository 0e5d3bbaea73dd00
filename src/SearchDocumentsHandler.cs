/*
 * Maps a POST endpoint for expression search that reads the request body itself, passes it to
 * ISearchService and returns the matching documents as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Cyriren.Search.Api;
using System.Text.Json;

namespace Cyriren.Search;

//Поиск документов по выражению
class SearchDocumentsHandler : SearchHttpRequestHandler
{
    public override void Map(WebApplication app, string routePrefix, bool requireAuthorization)
    {
        string endPointRoute = routePrefix + SearchRoutes.SearchDocuments;

        var routeBuilder = app.MapPost(endPointRoute, async (HttpContext context, ISearchService searchService, CancellationToken cancellation) =>
        {
            // The body is read with the shared JsonOptions, whose string-enum converter lets
            // SortTokenField and SortTokenDirection arrive as names; a body of JSON null yields
            // null here.
            var request = await JsonSerializer.DeserializeAsync<SearchDocumentsRequest>(context.Request.Body, JsonOptions, cancellation);
            var response = await searchService.SearchDocuments(request!, cancellation);
            return response;
        });

        if (requireAuthorization)
            routeBuilder.RequireAuthorization();
    }
}
