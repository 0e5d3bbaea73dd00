using Cyriren.SearchEngine;

namespace Cyriren.Search.Api;

//Поиск документов по выражению. Запрос на получение документов по имеющемуся токену
class SearchDocumentsRequest
{
    //Имя поиского индекса
    public string IndexName { get; init; } = null!;

    //Строка - выражение, по которой выполняется поиск в индексе.
    public string? QueryExpression { get; init; }

    //Начальный индекс - начиная с какого ищутся токены
    public int StartIndex { get; init; }
    //Конечный индекс -сколько токенов вернуть
    public int Count { get; init; }

    //Имя токена, по которому выполняется сортировка. Необходимо, чтобы были заполнены SortTokenField и SortTokenDirection
    public string? SortTokenName { get; init; }

    /// <summary>
    /// Sorting needs SortTokenName, SortTokenField and SortTokenDirection together. Leave all three
    /// null to send no sort.
    /// </summary>
    public TokenSortField? SortTokenField { get; init; }

    /// <summary>
    /// Sent as its name string, not a number, because of JsonStringEnumConverter on both sides.
    /// </summary>
    public SortDirection? SortTokenDirection { get; init; }

    /*Возвращает токены данных имен, если пустое - возвращает все токены найденных документов*/
    public string[] TokenNamesToReturn { get; init; } = null!;
}
