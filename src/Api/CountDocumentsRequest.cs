namespace Cyriren.Search.Api;

/*Запрос количества документов по выражению*/
class CountDocumentsRequest
{
    //Имя поиского индекса
    public string IndexName { get; set; } = string.Empty;

    //Строка - выражение, по которой выполняется поиск в индексе.
    public string? QueryExpression { get; set; }
}
