namespace Cyriren.Search.Api;

/*Объект, описывающий документ*/
class Document
{
    //ИД документа
    public Guid Id { get; init; }
    //Дата и время последнего обновления документа
    public DateTime LastUpdateTime { get; init; }
    //Токены документа
    public Token[] Tokens { get; init; } = [];
}
