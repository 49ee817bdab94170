using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Synchronize.ReferencePairs;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;

namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// Holds the accounts that could not be matched automatically and hands them to the main form's
    /// dialog, where the user pairs them.
    /// </summary>
    public class AccountEntityMatcher
    {
        private ExceptionHandler exceptionHandler;
        private UserInterface.Main.Form1 mainForm;
        private List<SyncEntity> uncheckedLocaleEntities;
        private List<SyncEntity> uncheckedRemoteEntities;
        private List<KeyValuePair<SyncEntity, SyncEntity>> mustMatchEntities;

        /// <summary>
        ///     The local accounts that can not be automatically matched.
        /// </summary>
        public List<SyncEntity> UncheckedLocaleEntities
        {
            get { return uncheckedLocaleEntities; }
            set { uncheckedLocaleEntities = value; }
        }

        /// <summary>
        ///     The remote accounts that can not be automatically matched.
        /// </summary>
        public List<SyncEntity> UncheckedRemoteEntities
        {
            get { return uncheckedRemoteEntities; }
            set { uncheckedRemoteEntities = value; }
        }

        /// <summary>
        ///     The list of manually matched accounts.
        /// </summary>
        public List<KeyValuePair<SyncEntity, SyncEntity>> MustMatchEntities
        {
            get { return mustMatchEntities; }
            set { mustMatchEntities = value; }
        }


        /// <summary>
        ///     The Constructor of the AccountEntityMatcher Class.
        /// </summary>
        /// <param name="uncheckedLocaleEntities">The local accounts that can not be automatically matched.</param>
        /// <param name="uncheckedRemoteEntities">The remote accounts that can not be automatically matched.</param>
        /// <param name="mainForm">The main form of MyMicroBalance</param>
        public AccountEntityMatcher(
            List<SyncEntity> uncheckedLocaleEntities,
            List<SyncEntity> uncheckedRemoteEntities,
            Form1 mainForm)
        {
            exceptionHandler = ExceptionHandler.getInstance();

            this.uncheckedLocaleEntities = uncheckedLocaleEntities;
            this.uncheckedRemoteEntities = uncheckedRemoteEntities;
            this.mainForm = mainForm;
        }

        /// <summary>
        ///     Shows the account matcher dialog so the user can match the remaining accounts.
        /// </summary>
        /// <returns>"True" if the user matched the remaining accounts.</returns>
        public bool matchAccounts()
        {
            bool success = false;
            try
            {
                // The dialog receives this matcher and may read or replace the three lists through
                // its properties.
                ResultObject result = mainForm.showAccountMatcherDialogForm(this);
                // Any exception, including one from the dialog, is logged and gives false, which
                // the caller treats as not matched.
                success = result.Success;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when matchAccounts:" + ex.ToString());
            }

            return success;
        }
    }
}
