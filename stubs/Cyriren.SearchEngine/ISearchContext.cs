// Stand-in for the Cyriren.SearchEngine library: the search context that the API serves, and its index.
using System.Collections;

namespace Cyriren.SearchEngine;

public interface ISearchContext
{
    SearchIndex Index { get; }

    Task<int> CountDocuments(CountDocumentsQuery query, CancellationToken cancellationToken);

    Task<IReadOnlyList<IDocumentEntry>> LoadDocuments(LoadDocumentsQuery query, CancellationToken cancellationToken);

    Task<IReadOnlyList<IDocumentEntry>> SearchDocuments(SearchDocumentsQuery query, CancellationToken cancellationToken);

    Task<IReadOnlyList<TokensEntriesList>> SearchTokens(SearchTokensQuery query, CancellationToken cancellationToken);

    Task<IReadOnlyList<TokensEntriesList>> GetTokensByNames(TokensByNamesQuery query, CancellationToken cancellationToken);
}

public class SearchIndex
{
    internal SearchIndex(TokenDefinitions tokenDefinitions)
    {
        TokenDefinitions = tokenDefinitions;
    }

    public TokenDefinitions TokenDefinitions { get; }
}

//Определения токенов индекса; по неизвестному имени - null
public class TokenDefinitions : IEnumerable<TokenDefinitionEntry>
{
    private readonly List<TokenDefinitionEntry> _definitions;

    internal TokenDefinitions(IEnumerable<TokenDefinitionEntry> definitions)
    {
        _definitions = definitions.ToList();
    }

    public TokenDefinitionEntry? this[string name] => _definitions.Find(x => x.Name == name);

    public IEnumerator<TokenDefinitionEntry> GetEnumerator() => _definitions.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public record TokenDefinitionEntry(string Name, string DisplayName);
