namespace Cyriren.Search.Api;

/// <summary>
/// Like SearchTokensRequest, but TokenNames is required and there is no name pattern.
/// CountPerTokenName caps the results for each listed name.
/// </summary>
class TokensByNamesRequest
{
    //Имя поиского индекса
    public string IndexName { get; init; } = null!;

    //Имена токенов, по которым выполняется поиск
    public string[] TokenNames { get; init; } = null!;

    //Фильтр документов. Если установлено, то возвращаются только те токены, которые встречаются в этих документах
    public string? DocumentsFilter { get; init; }

    //Количество токенов на одно имя, которое вернет сервер при выполнении запроса 
    public int CountPerTokenName { get; init; }
}
