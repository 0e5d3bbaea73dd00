namespace Cyriren.Search.Api;

/// <summary>
/// Shared by the server's route mapping and the client proxy. Renaming a value changes the URL on
/// both sides, which breaks clients deployed separately.
/// </summary>
static class SearchRoutes //константы маршрутов поиска. Маршруты составляются через / и должны добавляться к базовому маршруту
{
    public static string SearchDocuments => "searchDocuments"; //Выполняется поиск по выражению
    public static string LoadDocuments => "loadDocuments"; // Возвращает документы по идентификаторам
    public static string CountDocuments => "countDocuments"; // Подсчитывает количество документов
    public static string SearchTokens => "searchTokens"; // Выполняет поиск токенов по разным параметрам
    public static string TokensByNames => "tokensByNames"; // Возвращает токены по перечисленным именам
    public static string TokenDefinitions => "tokenDefinitions"; //Возвращает определения токенов, которые можно использовать в индексе
}
