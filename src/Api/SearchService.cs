/*
 * Answers API search requests in two steps: it finds a search context for the request's index
 * through the injected resolvers, then calls that context and maps engine entries into API
 * Document and Token objects. Synchronous resolvers are tried before asynchronous ones, and the
 * first non-null context wins. The document operations share one name-selection pattern: keep the
 * requested names the index defines, fall back to every defined name when none remain, then
 * deduplicate and sort. Each public method resolves its context independently, so calls share no
 * state beyond the resolver lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cyriren.SearchEngine;

namespace Cyriren.Search.Api;

internal class SearchService : ISearchService
{
    /// <summary>
    /// Both resolver lists are copied once at construction, so their order, which decides
    /// precedence, stays fixed for the service's lifetime.
    /// </summary>
    private readonly IReadOnlyList<ISearchContextResolver>      _resolvers;
    private readonly IReadOnlyList<IAsyncSearchContextResolver> _asyncResolvers;

    public SearchService(IEnumerable<ISearchContextResolver> resolvers, IEnumerable<IAsyncSearchContextResolver> asyncResolvers)
    {
        _resolvers       = resolvers.ToList();
        _asyncResolvers  = asyncResolvers.ToList();
    }

    /// <summary>
    /// Tries each resolver in turn and returns the first non-null context. A resolver that throws
    /// is skipped, and only the first exception is kept. If no resolver produces a context, that
    /// exception is rethrown. If none threw, a generic not-resolved exception is raised, which
    /// includes the case where both lists are empty.
    /// </summary>
    async Task<ISearchContext> ResolveSearchContext(string indexName, CancellationToken cancellationToken = default)
    {
        Exception? err = null;

        foreach (var resolver in _resolvers)
        {
            try
            {
                var ctx = resolver.GetContext(indexName);
                if(ctx != null) return ctx;
            }
            catch(Exception exc)
            {
                err ??= exc;
            }

            // Cancellation is checked between synchronous resolvers because they take no token;
            // the async resolvers receive the token directly.
            cancellationToken.ThrowIfCancellationRequested();
        }

        foreach (var resolver in _asyncResolvers)
        {
            try
            {
                var ctx = await resolver.GetContext(indexName, cancellationToken);
                if(ctx != null) return ctx;
            }
            catch(Exception exc)
            {
                err ??= exc;
            }
        }
        if(err != null) throw err;
        throw new Exception($"{nameof(SearchContext)} for index {indexName} is not resolved.");
    }

    /// <summary>
    /// Resolves the index, parses QueryExpression into the filter, and returns the engine's result
    /// as DocumentsCount.
    /// </summary>
    public async Task<CountDocumentsResponse> CountDocuments(CountDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        var context = await ResolveSearchContext(request.IndexName, cancellationToken);
        var result = await context.CountDocuments(new ()
        {
            FilterQuery = Query.Parse(request.QueryExpression)
        }, cancellationToken);

        return new CountDocumentsResponse()
        {
            DocumentsCount = result
        };
    }

    public async Task<LoadDocumentsResponse> LoadDocuments(LoadDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        var context         = await ResolveSearchContext(request.IndexName, cancellationToken);
        var definitions     = context.Index.TokenDefinitions;
        var requestedTokens = new HashSet<string>();
        // Keeps only the names for which the definitions lookup is non-null. If nothing survives,
        // because the list was null, empty or all unknown, every defined name is used instead.
        // Example: [b, a, b, x] with x undefined becomes [a, b] once the set drops the duplicate
        // and the names are sorted.
        var tokenNames      = (request.TokenNamesToReturn ?? Enumerable.Empty<string>()).Where((x) => definitions[x] != null).ToArray();
        if(tokenNames.Length == 0)
        {
            tokenNames = definitions.Select((x) => x.Name).ToArray();
        }
        requestedTokens.UnionWith(tokenNames);
        // The same sorted array goes to the engine and into the response's TokenNames, so clients
        // see exactly which names the returned Tokens were drawn from.
        tokenNames = requestedTokens.OrderBy((x) => x).ToArray();
        var result  = await context.LoadDocuments(new ()
        {
            DocumentsIds  = request.DocumentsIds,
            TokensToReturn = tokenNames
        }, cancellationToken);

        return new LoadDocumentsResponse()
        {
            TokenNames = tokenNames,
            Documents  = result.Select(x => new Document()
            {
                Id                 = x.DocumentId,
                LastUpdateTime     = x.CreationDate,
                Tokens             = GetTokens(x, tokenNames).ToArray()

            }).ToArray(),
        };
    }

    /// <summary>
    /// Returns every token definition of the index, keeping only Name and DisplayName.
    /// </summary>
    public async Task<LoadTokenDefinitionsResponse> LoadTokenDefinitions(LoadTokenDefinitionsRequest request, CancellationToken cancellationToken = default)
    {
        var context     = await ResolveSearchContext(request.IndexName, cancellationToken);
        var definitions = context.Index.TokenDefinitions;
        return new LoadTokenDefinitionsResponse()
        {
            TokenDefinitions = definitions.Select(x => new TokenDefinition()
            {
                Name = x.Name,
                DisplayName = x.DisplayName,
            }).ToArray()
        };
    }

    public async Task<SearchDocumentsResponse> SearchDocuments(SearchDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        var context         = await ResolveSearchContext(request.IndexName, cancellationToken);
        var definitions     = context.Index.TokenDefinitions;
        var requestedTokens = new HashSet<string>();
        // Same name selection as LoadDocuments: defined names only, all defined names as the
        // fallback, then deduplicated and sorted.
        var tokenNames      = (request.TokenNamesToReturn ?? Enumerable.Empty<string>()).Where((x) => definitions[x] != null).ToArray();
        if(tokenNames.Length == 0)
        {
            tokenNames = definitions.Select((x) => x.Name).ToArray();
        }
        requestedTokens.UnionWith(tokenNames);
        tokenNames = requestedTokens.OrderBy((x) => x).ToArray();
        var result  = await context.SearchDocuments(new ()
        {
            SearchQuery    = Query.Parse(request.QueryExpression),
            StartIndex     = request.StartIndex,
            Count          = request.Count,
            TokensToReturn = tokenNames,
            SortToken      = request.SortTokenName == null ? null : new ()
            {
                Name      = request.SortTokenName,
                Field     = request.SortTokenField!.Value,
                Direction = request.SortTokenDirection!.Value,
            }
        }, cancellationToken);

        return new SearchDocumentsResponse()
        {
            TokenNames = tokenNames,
            Documents  = result.Select(x => new Document()
            {
                Id             = x.DocumentId,
                LastUpdateTime = x.CreationDate,
                Tokens         = GetTokens(x, tokenNames).ToArray()
                
            }).ToArray(),
        };
    }

    /// <summary>
    /// Flattens a document's tokens in the order of tokenNames, so the output is grouped by name in
    /// sorted order. Names whose list is null or empty add nothing.
    /// </summary>
    List<Token> GetTokens(IDocumentEntry document, string[] tokenNames)
    {
        var result = new List<Token>();
        foreach(var tokenName in tokenNames)
        {
            var tokens = document.GetTokensList(tokenName);
            if(tokens == null || tokens.Count == 0) continue;
            result.AddRange(tokens.Select(ConvertToken));
        }
        return result;
    }

    /// <summary>
    /// Copies an engine token field by field into the API shape; the engine's Statistic becomes
    /// Statistics.
    /// </summary>
    Token ConvertToken(ITokenEntry token)
    {
        return new Token()
        {
            Id = token.Id,
            ValueId = token.ValueId,
            Name = token.Name,
            GuidValue = token.GuidValue,
            NumberValue = token.NumberValue,
            DateTimeValue = token.DateTimeValue,
            DecimalValue = token.DecimalValue,
            StringValue = token.StringValue,
            Statistics = token.Statistic
        };
    }

    public async Task<SearchTokensResponse> SearchTokens(SearchTokensRequest request, CancellationToken cancellationToken = default)
    {
        var context         = await ResolveSearchContext(request.IndexName, cancellationToken);
        var definitions     = context.Index.TokenDefinitions;
        var requestedTokens = new HashSet<string>();
        var tokenNames       = (request.TokenNames ?? Enumerable.Empty<string>()).Where((x) => definitions[x] != null).ToArray();
        if(tokenNames.Length == 0)
        {
            tokenNames = definitions.Select((x) => x.Name).ToArray();
        }
        requestedTokens.UnionWith(tokenNames);
        if(request.ExcludedTokenNames != null)
        {
            requestedTokens.ExceptWith(request.ExcludedTokenNames);
        }
        tokenNames = requestedTokens.OrderBy((x) => x).ToArray();
        // The engine receives the request's own TokenNames, with null replaced by an empty array,
        // together with ExcludedTokenNames, Pattern and the per-name count. The document filter is
        // parsed from DocumentsFilter.
        var result  = await context.SearchTokens(new ()
        {
            DocumentsFilter    = Query.Parse(request.DocumentsFilter),
            CountPerTokenName  = request.TokensCountPerName,
            Pattern            = request.Pattern,
            TokensNames        = request.TokenNames ?? Array.Empty<string>(),
            ExcludedTokensNames = request.ExcludedTokenNames
        }, cancellationToken);

        return new SearchTokensResponse()
        {
            Tokens  = ConvertToTokensArray(result)
        };
    }

    public async Task<TokensByNamesResponse> TokensByNames(TokensByNamesRequest request, CancellationToken cancellationToken = default)
    {
        var context         = await ResolveSearchContext(request.IndexName, cancellationToken);
        var definitions     = context.Index.TokenDefinitions;
        var requestedTokens = new HashSet<string>();
        var tokenNames      = (request.TokenNames ?? Enumerable.Empty<string>()).Where((x) => definitions[x] != null).ToArray();
        if(tokenNames.Length == 0)
        {
            tokenNames = definitions.Select((x) => x.Name).ToArray();
        }
        requestedTokens.UnionWith(tokenNames);
        tokenNames = requestedTokens.OrderBy((x) => x).ToArray();
        // The engine gets request.TokenNames as sent, or an empty array for null. The response's
        // TokenNames carries the filtered and sorted list computed above.
        var result  = await context.GetTokensByNames(new ()
        {
            DocumentsFilter = Query.Parse(request.DocumentsFilter),
            CountPerTokenName = request.CountPerTokenName,
            TokensNames = request.TokenNames ?? Array.Empty<string>()
        }, cancellationToken);

        return new TokensByNamesResponse()
        {
            TokenNames = tokenNames,
            Tokens     = ConvertToTokensArray(result)
        };
    }

    /// <summary>
    /// Concatenates the engine's per-name lists in the order they were returned, producing one flat
    /// array that no longer marks where each name's group begins.
    /// </summary>
    Token[] ConvertToTokensArray(IReadOnlyList<TokensEntriesList> tokensLists)
    {
        var result = new List<Token>();
        foreach(var tokensList in tokensLists)
        {
            result.AddRange(tokensList.Select(ConvertToken));
        }
        return result.ToArray();
    }
}
