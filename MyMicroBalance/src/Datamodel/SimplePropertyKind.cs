namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Value type of a SimpleProperty.
    /// </summary>
    public enum SimplePropertyKind
    {
        String = 0,
        Integer = 1,
        Category = 2,
        DateTime = 3,
        Interval = 4,
        Reference = 5
    }
}
