using System.Windows.Forms;
using MyMicroBalance.Communication;
using MyMicroBalance.Datamodel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using MyMicroBalance.Styles;

namespace MyMicroBalance.UserInterface.Entry {
    /// <summary>
    /// Tells whether a change to a recurring entry edits it or deletes it.
    /// </summary>
    public enum RegularEntryChangeKind {
        Edit,
        Delete
    }
}
