namespace Cyriren.Search.Api;

/// <summary>
/// Carries only the index name; no filter is sent.
/// </summary>
class LoadTokenDefinitionsRequest
{
    //Имя поискового индекса
    public string IndexName { get; init; } = null!;
}
