// Stand-in for the Cyriren.SearchEngine library: conditions "name=value" joined by "and" / "or", "and" binding tighter.
using System.Text.RegularExpressions;

namespace Cyriren.SearchEngine;

public class Query
{
    //Группы, соединенные "or"; в группе условия, соединенные "and"
    private readonly List<List<(string Name, string Value)>> _groups;

    private Query(List<List<(string Name, string Value)>> groups)
    {
        _groups = groups;
    }

    //Пустое выражение - все документы
    public static Query Parse(string? expression)
    {
        if (string.IsNullOrWhiteSpace(expression))
            return new ([]);
        return new (Regex.Split(expression.Trim(), @"\s+or\s+", RegexOptions.IgnoreCase)
            .Select(group => Regex.Split(group, @"\s+and\s+", RegexOptions.IgnoreCase).Select(ParseCondition).ToList())
            .ToList());
    }

    private static (string Name, string Value) ParseCondition(string condition)
    {
        var equalsIndex = condition.IndexOf('=');
        if (equalsIndex < 0)
            throw new FormatException($"Condition '{condition}' has no '='.");
        return (condition[..equalsIndex].Trim(), condition[(equalsIndex + 1)..].Trim());
    }

    internal bool Matches(IReadOnlyList<TokenEntry> tokens)
    {
        return _groups.Count == 0
            || _groups.Any(group => group.All(condition => tokens.Any(x => x.Name == condition.Name && x.HasValue(condition.Value))));
    }
}
