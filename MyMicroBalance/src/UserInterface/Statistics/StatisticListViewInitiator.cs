namespace MyMicroBalance.UserInterface.Statistics
{
    /// <summary>
    /// The time span a statistics list shows.
    /// </summary>
    public enum StatisticListViewInitiator
    {
        Month,
        Year
    }
}
