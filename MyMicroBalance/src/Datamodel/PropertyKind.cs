namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Default properties (name, amount, category, interval, reference) or properties the user added.
    /// </summary>
    public enum PropertyKind
    {
        DefaultProperty = 0,
        IndividualProperty = 1
    }
}
