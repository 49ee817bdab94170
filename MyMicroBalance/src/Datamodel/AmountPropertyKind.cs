namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Kind of an AmountProperty.
    /// </summary>
    public enum AmountPropertyKind
    {
        Amount = 0
    }
}
