namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Whether an entry adds to the balance (income) or takes from it (expenditure).
    /// </summary>
    public enum EntryKind
    {
        Income = 0,
        Expenditure = 1,
        Transfer = 2
    }
}
