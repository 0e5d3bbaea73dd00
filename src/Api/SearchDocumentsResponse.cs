namespace Cyriren.Search.Api;

/*Ответ на запрос поиска*/
class SearchDocumentsResponse
{
    //Возвращаемы имена токенов
    public string[] TokenNames { get; init; } = null!;

    //Возвращаемы документы
    public Document[] Documents { get; init; } = null!;
} 
