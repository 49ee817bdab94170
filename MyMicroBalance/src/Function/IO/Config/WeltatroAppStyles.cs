/*
 * Eleven app style names, with standard first at value 0, numbered in declaration order.
 */
namespace MyMicroBalance.Function.IO.Config
{
    public enum WeltatroAppStyles
    {
        standard,
        red,
        salmon,
        blue,
        pink,
        organge,
        silver,
        yellow,
        green,
        chocolate,
        rose
    }
}
