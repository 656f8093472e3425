namespace Widow.Analytics
{
    /// <summary>
    /// The keys of an event's data (AnalyticsBuilder.Add).
    /// </summary>
    public enum DataType
    {
        UserId,
        Level,
        GameMode,
        Score,
        Result,
        Duration,
        Screen,
        Button,
        Item,
        Currency,
        Amount,
        ProductId,
        AdNetwork,
        Placement,
        ErrorMessage
    }
}
