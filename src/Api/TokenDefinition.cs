namespace Cyriren.Search.Api;

/// <summary>
/// Name is what requests use; DisplayName is only for showing.
/// </summary>
class TokenDefinition
{
    //Имя токена
    public string Name { get; init; } = null!;

    //Отображаемое имя
    public string DisplayName { get; init; } = null!;
}
