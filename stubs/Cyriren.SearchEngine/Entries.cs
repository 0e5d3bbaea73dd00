// Stand-in for the Cyriren.SearchEngine library: documents and tokens that a search context returns.
using System.Globalization;

namespace Cyriren.SearchEngine;

public interface IDocumentEntry
{
    Guid DocumentId { get; }
    DateTime CreationDate { get; }
    TokensEntriesList? GetTokensList(string name);
}

public interface ITokenEntry
{
    long Id { get; }
    long ValueId { get; }
    string Name { get; }
    Guid? GuidValue { get; }
    long? NumberValue { get; }
    DateTime? DateTimeValue { get; }
    decimal? DecimalValue { get; }
    string? StringValue { get; }
    //Количество документов с этим значением
    int Statistic { get; }
}

public class TokensEntriesList : List<ITokenEntry>
{
    public TokensEntriesList(IEnumerable<ITokenEntry> tokens) : base(tokens)
    {
    }
}

//Токен: имя и значение в одном из пяти полей
public record TokenEntry : ITokenEntry
{
    public long Id { get; init; }
    public long ValueId { get; init; }
    public string Name { get; init; } = string.Empty;
    public Guid? GuidValue { get; init; }
    public long? NumberValue { get; init; }
    public DateTime? DateTimeValue { get; init; }
    public decimal? DecimalValue { get; init; }
    public string? StringValue { get; init; }
    public int Statistic { get; init; }

    internal string Text => GuidValue?.ToString()
        ?? NumberValue?.ToString(CultureInfo.InvariantCulture)
        ?? DateTimeValue?.ToString("o", CultureInfo.InvariantCulture)
        ?? DecimalValue?.ToString(CultureInfo.InvariantCulture)
        ?? StringValue
        ?? string.Empty;

    //Значение из текста читается в виде значения токена; строки - без учета регистра
    internal bool HasValue(string text)
    {
        var culture = CultureInfo.InvariantCulture;
        if (GuidValue != null)
            return Guid.TryParse(text, out var guid) && guid == GuidValue;
        if (NumberValue != null)
            return long.TryParse(text, culture, out var number) && number == NumberValue;
        if (DateTimeValue != null)
            return DateTime.TryParse(text, culture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var date) && date == DateTimeValue;
        if (DecimalValue != null)
            return decimal.TryParse(text, culture, out var number) && number == DecimalValue;
        return string.Equals(StringValue, text, StringComparison.OrdinalIgnoreCase);
    }

    internal object? ValueOf(TokenSortField field) => field switch
    {
        TokenSortField.GuidValue => GuidValue,
        TokenSortField.NumberValue => NumberValue,
        TokenSortField.DateTimeValue => DateTimeValue,
        TokenSortField.DecimalValue => DecimalValue,
        _ => StringValue
    };
}

internal class DocumentEntry : IDocumentEntry
{
    public Guid DocumentId { get; init; }
    public DateTime CreationDate { get; init; }
    public List<TokenEntry> Tokens { get; init; } = [];

    public TokensEntriesList GetTokensList(string name) => new (Tokens.Where(x => x.Name == name));
}
