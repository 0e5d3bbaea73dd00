// Stand-in for the Cyriren.SearchEngine library: the queries a search context takes.
namespace Cyriren.SearchEngine;

public class CountDocumentsQuery
{
    public Query? FilterQuery { get; init; }
}

public class LoadDocumentsQuery
{
    public Guid[] DocumentsIds { get; init; } = [];
    public string[] TokensToReturn { get; init; } = [];
}

public class SearchDocumentsQuery
{
    public Query? SearchQuery { get; init; }
    public int StartIndex { get; init; }
    //Не больше нуля - все документы
    public int Count { get; init; }
    public string[] TokensToReturn { get; init; } = [];
    public TokenSort? SortToken { get; init; }
}

public class TokenSort
{
    public string Name { get; init; } = string.Empty;
    public TokenSortField Field { get; init; }
    public SortDirection Direction { get; init; }
}

//Поле значения токена, по которому сортируются документы
public enum TokenSortField
{
    GuidValue,
    NumberValue,
    DateTimeValue,
    DecimalValue,
    StringValue
}

public enum SortDirection
{
    Ascending,
    Descending
}

public class SearchTokensQuery
{
    public Query? DocumentsFilter { get; init; }
    public int CountPerTokenName { get; init; }
    public string? Pattern { get; init; }
    //Пусто - все определенные имена
    public string[] TokensNames { get; init; } = [];
    public string[]? ExcludedTokensNames { get; init; }
}

public class TokensByNamesQuery
{
    public Query? DocumentsFilter { get; init; }
    public int CountPerTokenName { get; init; }
    public string[] TokensNames { get; init; } = [];
}
