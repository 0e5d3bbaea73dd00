namespace Cyriren.Search.Api;

/// <summary>
/// Tokens for all requested names come in one flat array, so group them by Token.Name.
/// </summary>
class TokensByNamesResponse
{
    //Возвращаемы имена токенов
    public string[] TokenNames { get; init; } = null!;

    //Возвращаемые токены
    public Token[] Tokens { get; init; } = null!;
}
