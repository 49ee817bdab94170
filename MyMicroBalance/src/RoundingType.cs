/*
 * Four rounding modes, with All being zero and the default value.
 */
namespace MyMicroBalance.UserInterface.Csv
{
public enum RoundingType
{
    All,
    LeftOnly,
    RightOnly,
    None
}
}
