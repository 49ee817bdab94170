namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// How a MathProperty combines its operands.
    /// </summary>
    public enum MathPropertyKind
    {
        SimpleCalculation = 0,
        PercentCalculation = 1,
        DoublePropertyCalculation = 2
    }
}
