/*
 * Lets a handler map its HTTP routes under a prefix, optionally requiring authorization.
 */
using Microsoft.AspNetCore.Builder;

namespace Cyriren.Search;

internal interface IHttpRequestHandler
{
    void Map(WebApplication app, string routePrefix, bool requireAuthorization);
}
