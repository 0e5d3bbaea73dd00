namespace Cyriren.Search.Api;

//Поиск документов по их идентификаторам
class LoadDocumentsRequest
{
    //Имя поиокового индекса
    public string IndexName { get; init; } = null!;

    //Идентификаторы документов, которые надо вернуть
    public Guid[] DocumentsIds { get; init; } = null!;

    /*Возвращает документы, содержащие токены данного имени, если пустое - содержат все токены*/
    public string[] TokenNamesToReturn { get; init; } = null!;
}
