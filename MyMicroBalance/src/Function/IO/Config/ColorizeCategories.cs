/*
 * Three category coloring modes, with ColorizeNone being zero and the default.
 */
namespace MyMicroBalance.Function.IO.Config
{
    public enum ColorizeCategories
    {
        ColorizeNone,
        ColorizeText,
        ColorizeBackground
    }
}
