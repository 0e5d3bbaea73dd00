namespace Cyriren.Search.Api;

/// <summary>
/// Same shape as SearchDocumentsResponse: token names plus documents that carry their tokens.
/// </summary>
class LoadDocumentsResponse
{
    //Возвращаемы имена токенов
    public string[] TokenNames { get; init; } = null!;

    //Возвращаемы документы
    public Document[] Documents { get; init; } = null!;
}
