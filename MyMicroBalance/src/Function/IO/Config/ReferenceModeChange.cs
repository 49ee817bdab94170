/*
 * Sets a parameter's TransferReferencedEntries flag, asking for confirmation only when the value
 * actually changes.
 */
using System;

namespace MyMicroBalance.Function.IO.Config
{
    public static class ReferenceModeChange
    {
        /// <summary>
        /// If the flag already equals transfer, it returns true without calling confirm. A null
        /// confirm, or one that returns false, leaves the flag unchanged and returns false.
        /// </summary>
        public static bool TryApply(Parameter parameter, bool transfer, Func<bool> confirm)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (parameter.TransferReferencedEntries == transfer)
            {
                return true;
            }

            if (confirm == null || !confirm())
            {
                return false;
            }

            parameter.TransferReferencedEntries = transfer;
            return true;
        }
    }
}
