/*
 * Enum of three values with implicit ints Blue 0, Gray 1, Custom 2; the numbers shift if members
 * are reordered.
 */
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Statistics;
using Timer = System.Timers.Timer;

namespace MyMicroBalance.UserInterface.Forms {
    public enum ColorScheme {
        Blue,
        Gray,
        Custom
    }
}
