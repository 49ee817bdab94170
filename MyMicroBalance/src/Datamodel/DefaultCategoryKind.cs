/*
 * Enum of five values with None first, so default(DefaultCategoryKind) is None.
 */
namespace MyMicroBalance.Datamodel
{
    public enum DefaultCategoryKind
    {
        None,
        Name,
        Amount,
        Category,
        Interval,
    }
}
