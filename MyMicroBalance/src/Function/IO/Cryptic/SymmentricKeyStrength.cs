/*
 * Three strength choices numbered 0 to 2, with crypt64bit as the default.
 */
namespace MyMicroBalance.Function.IO.Cryptic
{
    public enum SymmentricKeyStrength
    {
        crypt64bit,
        crypt128bit,
        crypt256bit
    }
}
