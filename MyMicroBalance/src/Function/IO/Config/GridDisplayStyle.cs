/*
 * Three grid layouts; Vertical is zero and the default value.
 */
namespace MyMicroBalance.Function.IO.Config
{
    public enum GridDisplayStyle
    {
        Vertical,
        Horizontal,
        Horizontal2to3
    }
}
