/*
 * Enum with two values, Edit (0) and Delete (1), naming a change kind.
 */
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace MyMicroBalance.UserInterface.Entry {
    public enum RegularEntryChangeKind {
        Edit,
        Delete
    }
}
