namespace Cyriren.Search.Api;

//Запрос поиска токенов
class SearchTokensRequest
{
    //Имя поиского индекса
    public string IndexName { get; init; } = string.Empty;

    //Количество токенов на одно имя, которое вернет сервер при выполнении запроса 
    public int TokensCountPerName { get; init; }

    //Начальные символы имени токена для выборки
    public string? Pattern { get; init; }

    //Имена токенов, среди которых выполняется поиск
    public string[]? TokenNames { get; init; }
    //Исключить токены с именами
    public string[]? ExcludedTokenNames { get; init; }

    //Фильтр документов. Если установлено, то возвращаются только те токены, которые встречаются в этих документах
    public String? DocumentsFilter { get; init; }
}
