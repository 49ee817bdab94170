/*
 * Six log levels ascending from Trace at 0 to Fatal at 5.
 */
namespace MyMicroBalance.Log
{
    public enum WeltatroLogLevels
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
