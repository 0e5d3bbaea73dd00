/*
 * Base class for the endpoint handlers. Each subclass registers one route in Map, and all of them
 * share one JsonOptions instance built once in the static constructor with camelCase names,
 * case-insensitive reading and string enums.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Cyriren.Search;

abstract class SearchHttpRequestHandler : IHttpRequestHandler
{
    protected static readonly JsonSerializerOptions JsonOptions;

    static SearchHttpRequestHandler()
    {
        JsonOptions = new JsonSerializerOptions
        {
            IgnoreReadOnlyProperties = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
        };
        JsonOptions.Converters.Add(new JsonStringEnumConverter());
    }

    public abstract void Map(WebApplication app, string routePrefix, bool requireAuthorization);
}
