namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// The five default properties every data source holds.
    /// </summary>
    public enum DefaultPropertyKind
    {
        Name,
        Amount,
        Category,
        Interval,
        Reference
    }
}
