/*
 * Drives each API operation end to end through the HTTP client against a fresh test host whose
 * index "test" holds three documents: Ids[0] Ivanov with 12 pages and price 10.5, Ids[1] Petrova
 * with 4 pages, and Ids[2] Ivanov with 30 pages and price 10.5. Expected values below are traced
 * from that data.
 */
using System.Net;
using System.Net.Http.Json;
using Cyriren.Search.Api;
using Cyriren.SearchEngine;
using Microsoft.AspNetCore.Authentication.BearerToken;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using static Cyriren.Search.Tests.SearchTestHost;

namespace Cyriren.Search.Tests;

public class SearchApiTests
{
    [Fact]
    public async Task CountDocumentsCountsMatchingDocuments()
    {
        await using var app = await StartAsync();

        var response = await CreateClient(app).CountDocuments(new () { IndexName = "test", QueryExpression = "author=ivanov" });

        // Ids[0] and Ids[2] have author Ivanov, so a count of 2 also shows that the lower-case
        // value in the expression matches.
        Assert.Equal(2, response.DocumentsCount);
    }

    [Fact]
    public async Task SearchDocumentsFiltersSortsAndPages()
    {
        await using var app = await StartAsync();

        // The expression matches all three documents, and pages descending orders them 30, 12, 4,
        // so skipping one and taking one leaves Ids[0] with 12.
        var response = await CreateClient(app).SearchDocuments(new ()
        {
            IndexName = "test",
            QueryExpression = "author=ivanov or pages=4",
            SortTokenName = "pages",
            SortTokenField = TokenSortField.NumberValue,
            SortTokenDirection = SortDirection.Descending,
            StartIndex = 1,
            Count = 1,
            TokenNamesToReturn = ["pages"]
        });

        Assert.Equal(["pages"], response.TokenNames);
        var document = Assert.Single(response.Documents);
        Assert.Equal(Ids[0], document.Id);
        Assert.Equal(12, Assert.Single(document.Tokens).NumberValue);
    }

    [Fact]
    public async Task LoadDocumentsReturnsKnownIdsInOrderWithTokens()
    {
        await using var app = await StartAsync();

        // The random Guid matches no document and is dropped, while the other two keep the
        // requested order, so Ids[2], created on 2026-3-1, comes first.
        var response = await CreateClient(app).LoadDocuments(new () { IndexName = "test", DocumentsIds = [Ids[2], Guid.NewGuid(), Ids[0]], TokenNamesToReturn = ["author"] });

        Assert.Equal([Ids[2], Ids[0]], response.Documents.Select(x => x.Id));
        Assert.Equal(new DateTime(2026, 3, 1), response.Documents[0].LastUpdateTime);
        var token = Assert.Single(response.Documents[0].Tokens);
        Assert.Equal(("author", "Ivanov", 2), (token.Name, token.StringValue, token.Statistics));
    }

    [Fact]
    public async Task SearchTokensReturnsPatternMatchesFromFilteredDocuments()
    {
        await using var app = await StartAsync();

        // The filter keeps Ids[0] and Ids[1], and excluding pages leaves author and price. Of
        // Ivanov, Petrova and 10.5, only Ivanov starts with "i" when case is ignored, and its
        // count is 1 because the other Ivanov document, Ids[2], is filtered out.
        var response = await CreateClient(app).SearchTokens(new ()
        {
            IndexName = "test",
            DocumentsFilter = "pages=12 or pages=4",
            Pattern = "i",
            ExcludedTokenNames = ["pages"],
            TokensCountPerName = 5
        });

        var token = Assert.Single(response.Tokens);
        Assert.Equal(("author", "Ivanov", 1), (token.Name, token.StringValue, token.Statistics));
    }

    [Fact]
    public async Task TokensByNamesReturnsMostFrequentTokensPerName()
    {
        await using var app = await StartAsync();

        var response = await CreateClient(app).TokensByNames(new () { IndexName = "test", TokenNames = ["author"], CountPerTokenName = 1 });

        Assert.Equal(["author"], response.TokenNames);
        var token = Assert.Single(response.Tokens);
        // With one token per name the most frequent author wins: Ivanov in two documents over
        // Petrova in one.
        Assert.Equal(("Ivanov", 2), (token.StringValue, token.Statistics));
    }

    [Fact]
    public async Task LoadTokenDefinitionsReturnsIndexDefinitions()
    {
        await using var app = await StartAsync();

        var response = await CreateClient(app).LoadTokenDefinitions(new () { IndexName = "test" });

        Assert.Equal(["author:Автор", "pages:Страниц", "price:Цена"], response.TokenDefinitions.Select(x => x.Name + ":" + x.DisplayName));
    }

    [Fact]
    public async Task ClientThrowsOnNonSuccessStatus()
    {
        await using var app = await StartAsync();

        // Nothing is mapped under api/other, so the server answers 404. ThrowsAsync requires the
        // exact type, so the client must throw a plain Exception carrying the reason phrase.
        var error = await Assert.ThrowsAsync<Exception>(() => CreateClient(app, "api/other").LoadTokenDefinitions(new () { IndexName = "test" }));

        Assert.Equal("Not Found", error.Message);
    }

    [Fact]
    public async Task TokenNamesFallBackToDefinitionsAreSortedAndExcluded()
    {
        await using var app = await StartAsync();
        var client = CreateClient(app);

        // An unknown name falls back to all three definitions, and Ids[1], the only pages=4
        // document, has no price, so its tokens stop at pages.
        var unknown = await client.SearchDocuments(new () { IndexName = "test", QueryExpression = "pages=4", TokenNamesToReturn = ["missing"] });
        // The repeated pages is listed only once, and the names come back sorted.
        var repeated = await client.LoadDocuments(new () { IndexName = "test", DocumentsIds = [Ids[0]], TokenNamesToReturn = ["pages", "author", "pages"] });
        var none = await client.TokensByNames(new () { IndexName = "test", TokenNames = null! });
        // Excluding author and pages from the default of all definitions leaves only price.
        var excluded = await client.SearchTokens(new () { IndexName = "test", ExcludedTokenNames = ["author", "pages"] });

        Assert.Equal(["author", "pages", "price"], unknown.TokenNames);
        Assert.Equal(["author", "pages"], unknown.Documents[0].Tokens.Select(x => x.Name));
        Assert.Equal(["author", "pages"], repeated.TokenNames);
        Assert.Equal(["author", "pages"], repeated.Documents[0].Tokens.Select(x => x.Name));
        Assert.Equal(["author", "pages", "price"], none.TokenNames);
        Assert.Equal(["price"], excluded.Tokens.Select(x => x.Name));
    }

    [Theory]
    [InlineData(true, HttpStatusCode.Unauthorized)]
    [InlineData(false, HttpStatusCode.OK)]
    public async Task RequireAuthorizationGuardsEveryEndpoint(bool requireAuthorization, HttpStatusCode expected)
    {
        // Bearer-token authentication is registered in both cases, so only the
        // requireAuthorization flag decides whether a request without a token gets 401.
        await using var app = await StartAsync(requireAuthorization: requireAuthorization, configureServices: services =>
        {
            services.AddAuthentication(BearerTokenDefaults.AuthenticationScheme).AddBearerToken();
            services.AddAuthorization();
        });
        var client = app.GetTestClient();
        string[] routes = [SearchRoutes.CountDocuments, SearchRoutes.SearchDocuments, SearchRoutes.LoadDocuments, SearchRoutes.SearchTokens, SearchRoutes.TokensByNames, SearchRoutes.TokenDefinitions];

        foreach (var route in routes)
        {
            // The same tokenless body goes to every route, and its empty documentsIds field is the
            // one the LoadDocuments request carries.
            var response = await client.PostAsJsonAsync("api/search/" + route, new { indexName = "test", documentsIds = Array.Empty<Guid>() });
            Assert.Equal(expected, response.StatusCode);
        }
    }

    [Theory]
    [InlineData("api/search//", "api/search")]
    [InlineData("/", null)]
    public async Task RoutePrefixIsNormalised(string serverRoute, string? clientRoute)
    {
        // A doubled trailing slash on the server route, and a bare "/" paired with a null client
        // route, must both still reach the definitions endpoint.
        await using var app = await StartAsync(serverRoute);

        var response = await CreateClient(app, clientRoute).LoadTokenDefinitions(new () { IndexName = "test" });

        Assert.Equal(3, response.TokenDefinitions.Length);
    }
}
