namespace Cyriren.Search.Api;

/// <summary>
/// Token names usable in the index, each paired with a display name.
/// </summary>
class LoadTokenDefinitionsResponse
{
    //Определения свойств токенов, которые можно использовать в индексе
    public TokenDefinition[] TokenDefinitions { get; init; } = null!;
}
