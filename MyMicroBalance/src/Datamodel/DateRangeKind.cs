namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Shape of a DateRange: a bounded interval, an explicit list of dates, or an interval without end.
    /// </summary>
    public enum DateRangeKind
    {
        NotSpecified,
        SimpleInterval,
        UnregularList,
        OpenEnd
    }
}
