namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// Which entries a diagram shows: the income, the expenditures, both, or both with the
    /// carried-over balance.
    /// </summary>
    public enum DiagramValueSource
    {
        Income,
        Expenditures,
        IncomeNExpenditures,
        IncomeNExpendituresNCarryOver
    }
}
