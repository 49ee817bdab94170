namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// How often a regular entry recurs; stored by name. never marks a series without further dates.
    /// </summary>
    public enum Interval
    {
        none = 0,
        unregular = 1,
        everyDay = 2,
        everyWeek = 3,
        every2ndWeek = 4,
        every3rdWeek = 5,
        every4thWeek = 6,
        everyMonth = 7,
        every2ndMonth = 8,
        every3rdMonth = 9,
        every4thMonth = 10,
        every5thMonth = 11,
        every6thMonth = 12,
        everyYear = 13,
        never = 14
    }
}
