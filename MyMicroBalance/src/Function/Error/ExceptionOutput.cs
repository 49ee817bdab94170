/*
 * Three exception output targets; Console is the zero default value.
 */
using System;

namespace MyMicroBalance.Function.Error
{
    public enum ExceptionOutput
    {
        Console,
        WinForm,
        None
    }
}
