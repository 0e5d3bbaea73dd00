namespace Cyriren.Search.Api;

class SearchTokensResponse
{
    /*Возвращает токены данных имен*/
    public Token[] Tokens { get; init; } = [];
}
