// Stand-in for the Cyriren.SearchEngine library: an in-memory search context filled with documents.
namespace Cyriren.SearchEngine;

public class SearchContext : ISearchContext
{
    private readonly List<DocumentEntry> _documents = [];
    private readonly Dictionary<(string Name, string Text), long> _valueIds = [];
    private long _lastTokenId;

    public SearchContext(IEnumerable<TokenDefinitionEntry> tokenDefinitions)
    {
        Index = new (new (tokenDefinitions));
    }

    public SearchIndex Index { get; }

    //Каждый токен получает следующий Id, каждое новое значение имени - следующий ValueId
    public void AddDocument(Guid id, DateTime creationDate, IEnumerable<TokenEntry> tokens)
    {
        _documents.Add(new ()
        {
            DocumentId = id,
            CreationDate = creationDate,
            Tokens = tokens.Select(x => x with { Id = ++_lastTokenId, ValueId = GetValueId(x) }).ToList()
        });
    }

    private long GetValueId(TokenEntry token)
    {
        var key = (token.Name, token.Text);
        if (!_valueIds.TryGetValue(key, out var valueId))
            _valueIds[key] = valueId = _valueIds.Count + 1;
        return valueId;
    }

    public Task<int> CountDocuments(CountDocumentsQuery query, CancellationToken cancellationToken)
    {
        return Task.FromResult(Filter(query.FilterQuery).Count());
    }

    public Task<IReadOnlyList<IDocumentEntry>> LoadDocuments(LoadDocumentsQuery query, CancellationToken cancellationToken)
    {
        var documents = query.DocumentsIds.Select(id => _documents.Find(x => x.DocumentId == id)).OfType<DocumentEntry>();
        return Task.FromResult(ToResult(documents, query.TokensToReturn));
    }

    public Task<IReadOnlyList<IDocumentEntry>> SearchDocuments(SearchDocumentsQuery query, CancellationToken cancellationToken)
    {
        var documents = Filter(query.SearchQuery);
        if (query.SortToken is { } sort)
        {
            Func<DocumentEntry, object?> key = x => x.Tokens.Find(t => t.Name == sort.Name)?.ValueOf(sort.Field);
            documents = sort.Direction == SortDirection.Descending ? documents.OrderByDescending(key) : documents.OrderBy(key);
        }
        documents = documents.Skip(query.StartIndex);
        if (query.Count > 0)
            documents = documents.Take(query.Count);
        return Task.FromResult(ToResult(documents, query.TokensToReturn));
    }

    public Task<IReadOnlyList<TokensEntriesList>> SearchTokens(SearchTokensQuery query, CancellationToken cancellationToken)
    {
        return Task.FromResult(SelectTokens(query.DocumentsFilter, query.TokensNames, query.ExcludedTokensNames, query.Pattern, query.CountPerTokenName));
    }

    public Task<IReadOnlyList<TokensEntriesList>> GetTokensByNames(TokensByNamesQuery query, CancellationToken cancellationToken)
    {
        return Task.FromResult(SelectTokens(query.DocumentsFilter, query.TokensNames, null, null, query.CountPerTokenName));
    }

    private IEnumerable<DocumentEntry> Filter(Query? query)
    {
        return query == null ? _documents : _documents.Where(x => query.Matches(x.Tokens));
    }

    //Statistic токенов документа считается по всем документам
    private IReadOnlyList<IDocumentEntry> ToResult(IEnumerable<DocumentEntry> documents, string[] tokensToReturn)
    {
        return documents.Select(x => new DocumentEntry()
        {
            DocumentId = x.DocumentId,
            CreationDate = x.CreationDate,
            Tokens = x.Tokens.Where(t => tokensToReturn.Contains(t.Name))
                .Select(t => t with { Statistic = CountHolders(_documents, t.ValueId) }).ToList()
        }).ToList();
    }

    //Одна запись на значение среди отфильтрованных документов, самые частые первыми
    private IReadOnlyList<TokensEntriesList> SelectTokens(Query? filter, string[] names, string[]? excludedNames, string? pattern, int countPerName)
    {
        var documents = Filter(filter).ToList();
        var definitions = Index.TokenDefinitions;
        var selectedNames = names.Length > 0 ? names.Where(x => definitions[x] != null) : definitions.Select(x => x.Name);
        return selectedNames.Except(excludedNames ?? []).Select(name =>
        {
            var tokens = documents.SelectMany(x => x.Tokens).Where(x => x.Name == name)
                .DistinctBy(x => x.ValueId)
                .Where(x => string.IsNullOrEmpty(pattern) || x.Text.StartsWith(pattern, StringComparison.OrdinalIgnoreCase))
                .Select(x => x with { Statistic = CountHolders(documents, x.ValueId) })
                .OrderByDescending(x => x.Statistic);
            return new TokensEntriesList(countPerName > 0 ? tokens.Take(countPerName) : tokens);
        }).ToList();
    }

    private static int CountHolders(IEnumerable<DocumentEntry> documents, long valueId)
    {
        return documents.Count(x => x.Tokens.Any(t => t.ValueId == valueId));
    }
}
