namespace Cyriren.Search.Api;

/*Токен, который хранится в документах. Токен содержит определенное значение и имя. Значение может повторямться
 * для разных токенов (документ1 - токен 1 - имя (age), значение 30), документ 2 - токен 2(age), 30*/
class Token
{
    /// <summary>
    /// Id and ValueId are separate because, as the example above shows, the same value can appear
    /// in many tokens.
    /// </summary>
    public long Id { get; init; }

    public long ValueId { get; init; }

    //Имя, с которым ассоциировано значение токена
    public string Name { get; init; } = null!;

    //Значения токена
    public Guid? GuidValue { get; init; }
    /// <summary>
    /// Each value kind has its own nullable field, so a token's value is read from whichever field
    /// its type uses.
    /// </summary>
    public long? NumberValue { get; init; }
    public DateTime? DateTimeValue { get; init; }
    public decimal? DecimalValue { get; init; }
    public string? StringValue { get; init; }

    public int Statistics { get; init; }
}
