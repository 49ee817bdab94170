/*
 * Treats an account's balances as a sync entity: push and pull both run the same recalculation.
 * The recalculation runs on the server through the webservice and locally through SyncInformation.
 * The result is cached per account id in the shared SyncInformation, so within one run only the
 * first call does any work. harmonize has no id to reconcile and returns true.
 */
namespace MyMicroBalance.Function.Synchronize
{
    using System;
    using MyMicroBalance.Datamodel;
    using System.Runtime.Serialization;

    [DataContract]
    public class BalanceEntity : SyncEntity
    {
        public BalanceEntity(string id, DateTime date, string fingerprint, string name,
            SyncOriginType syncOriginType, MyMicroBalance.Datamodel.Datamodel datamodel, string username,
            string password, MyMicroBalance.UserInterface.Main.Form1 mainForm)
            : base(id, date, fingerprint, name, syncOriginType, datamodel, username, password, mainForm)
        {
        }

        protected override bool push(SyncInformation syncInformation)
        {
            return this.recalculate(syncInformation);
        }

        /// <summary>
        /// This method recalculates the balances
        /// </summary>
        /// <param name="syncInformation"></param>
        /// <returns></returns>
        public bool recalculate(SyncInformation syncInformation)
        {
            bool success = false;

            // Cache check: if push and then pull run for the same account in one run, the second
            // call returns the first result without recalculating.
            if (syncInformation.tryGetBalanceResult(Id, out bool cachedBalanceResult))
            {
                return cachedBalanceResult;
            }

            try
            {
                Account account = datamodel.getAccountFromAccountList(this.Id);
                if (account != null)
                {
                    // The remote result is not used to skip the local step; both recalculations
                    // always run once the account exists.
                    bool remoteSuccess = this.syncWebserviceWrapper.recalculateAccountBalances(this.username, this.password, this.Id);
                    if (!remoteSuccess)
                    {
                        // Diagnostics may be null, in which case ?. skips recording the failure.
                        syncInformation.Diagnostics?.fail("Balances", "RecalculateAccountBalances", "RecalculationFailed");
                    }

                    bool localSuccess = syncInformation.recalculateLocalBalance(datamodel, account);
                    if (!localSuccess)
                    {
                        syncInformation.Diagnostics?.fail("Balances", "RecalculateLocalBalance", "RecalculationFailed");
                    }

                    // Both sides must succeed: for example, remote true and local false gives
                    // false.
                    success = remoteSuccess && localSuccess;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort is rethrown rather than turned into a false result, so no result
                // is cached for it.
                throw;
            }
            catch (Exception ex)
            {
                success = false;
                this.exceptionHandler.logException("An error occured when push(): " + ex.ToString());
            }

            // Failures are cached too, including the case where the account id is not in the local
            // list, which caches false.
            syncInformation.setBalanceResult(Id, success);
            return success;
        }

        /// <summary>
        /// This method pulls the balances
        /// </summary>
        /// <returns></returns>
        protected override bool pull(SyncInformation syncInformation)
        {
            return recalculate(syncInformation);
        }

        /// <summary>
        /// This method harmonizes the balances
        /// </summary>
        /// <returns></returns>
        public override bool harmonize(SyncEntity remoteEntity)
        {
            return true;
        }
    }
}
