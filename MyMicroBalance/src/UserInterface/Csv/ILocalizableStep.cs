/*
 * Declares one parameterless void method, UpdateLocalization, for implementing steps to provide.
 */
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Csv {
    public interface ILocalizableStep {
        void UpdateLocalization();
    }
}
