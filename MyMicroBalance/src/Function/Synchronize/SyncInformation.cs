using System;
using System.Collections.Generic;
using System.Linq;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// State carried through one synchronization pass: per-account sync actions, balance
    /// recalculation bookkeeping and optional reference pair handling.
    /// </summary>
    public class SyncInformation
    {

        ExceptionHandler exceptionHandler;
        Dictionary<string, AccountSyncInfo> accountSyncInfoList;

        /// <summary>
        /// Reference pair handling used during synchronization. Null when not in use.
        /// </summary>
        public ReferencePairSynchronizer ReferencePairs { get; set; }

        /// <summary>
        /// Diagnostic summary of the synchronization run.
        /// </summary>
        internal SyncDiagnosticSummary Diagnostics { get; set; }

        /// <summary>
        /// Delegate used to recalculate the balances of accounts registered for reference pair recalculation.
        /// </summary>
        public Func<string, bool> ReferencePairLocalRecalculation { get; set; }

        /// <summary>
        /// Accounts whose balances are recalculated through the reference pair delegate.
        /// </summary>
        private readonly HashSet<string> referencePairBalanceAccounts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers an account for reference pair balance recalculation.
        /// </summary>
        public void requireReferencePairBalanceRecalculation(string accountId)
        {
            // Registering also marks the account pending, so it is recalculated in this pass.
            this.referencePairBalanceAccounts.Add(accountId);
            this.requireBalanceRecalculation(accountId);
        }

        /// <summary>
        /// Recalculates one local account balance, using the reference pair delegate for registered accounts.
        /// </summary>
        public bool recalculateLocalBalance(Datamodel.Datamodel model, Datamodel.Account account)
        {
            // Registered accounts use the delegate only when one is set; otherwise the model
            // recalculates them as usual.
            if (this.ReferencePairLocalRecalculation != null && this.referencePairBalanceAccounts.Contains(account.Id))
            {
                return this.ReferencePairLocalRecalculation(account.Id);
            }
            return model.recalculateBalancesInAccount(account);
        }

        /// <summary>
        /// An account is pending until setBalanceResult stores a result;
        /// requireBalanceRecalculation drops any cached result, so both sets never hold a fresh
        /// result for a pending account.
        /// </summary>
        private readonly HashSet<string> pendingBalanceAccounts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, bool> balanceResults = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public SyncInformation()
        {
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.accountSyncInfoList = new Dictionary<string, AccountSyncInfo>();
        }

        public Dictionary<string, AccountSyncInfo> AccountSyncInfoList
        {
            get { return this.accountSyncInfoList; }
        }

        /// <summary>
        /// Accounts that still need recalculation for this synchronization pass.
        /// </summary>
        public string[] getPendingBalanceAccounts()
        {
            return this.pendingBalanceAccounts.ToArray();
        }

        /// <summary>
        /// Marks an account as changed since its last balance calculation result was cached.
        /// </summary>
        public void requireBalanceRecalculation(string accountId)
        {
            // Empty ids and the all-zero Guid string are ignored so they are never queued.
            if (string.IsNullOrEmpty(accountId) || accountId == Guid.Empty.ToString())
            {
                return;
            }

            this.pendingBalanceAccounts.Add(accountId);
            this.balanceResults.Remove(accountId);
        }

        /// <summary>
        /// Returns the cached balance result for an account if the account is currently clean.
        /// </summary>
        public bool tryGetBalanceResult(string accountId, out bool result)
        {
            return this.balanceResults.TryGetValue(accountId, out result);
        }

        /// <summary>
        /// Removes a stale cached balance result without marking it as freshly calculated.
        /// </summary>
        public void invalidateBalanceResult(string accountId)
        {
            if (!string.IsNullOrEmpty(accountId))
            {
                this.balanceResults.Remove(accountId);
            }
        }

        /// <summary>
        /// Stores the freshly calculated result for a previously pending account.
        /// </summary>
        public void setBalanceResult(string accountId, bool result)
        {
            // Storing a result also clears the pending mark; this works for ids that were never
            // pending too.
            this.pendingBalanceAccounts.Remove(accountId);
            this.balanceResults[accountId] = result;
        }

        /// <summary>
        /// Fügt dem SyncInformation bei der Synchronisation die Transaktionsbewegungen des synchronisierten Kontos hinzu.
        /// </summary>
        public void addSyncedAccount(AccountEntity accountEntity, SynEntitySyncAction accountSyncAction)
        {
            try
            {
                // The first action recorded for an account is kept; later calls for the same
                // account change nothing.
                if(!this.accountSyncInfoList.ContainsKey(accountEntity.Id))
                {
                    this.accountSyncInfoList.Add(accountEntity.Id, new AccountSyncInfo(accountEntity.Id, accountSyncAction));
                }
            }
            catch(Exception ex)
            {
                this.exceptionHandler.logException("An error occured when addSyncedAccount(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Fügt dem SyncInformation bei der Synchronisation die Transaktionsbewegungen des synchronisierten Kontos und des Eintrags hinzu.
        /// </summary>
        public void addSyncedEntry(EntryEntity entryEntity, SynEntitySyncAction entitySyncAction)
        {
            try
            {
                // Creates the account record on first use, taking the entry's action as the
                // account action.
                if (!this.accountSyncInfoList.ContainsKey(entryEntity.InAccountId))
                {
                    this.accountSyncInfoList.Add(entryEntity.InAccountId, new AccountSyncInfo(entryEntity.InAccountId, entitySyncAction));
                }

                AccountSyncInfo accountSyncInfo = this.accountSyncInfoList[entryEntity.InAccountId];

                if (accountSyncInfo != null)
                {
                    accountSyncInfo.addSyncedEntry(entryEntity, entitySyncAction);
                }
                else
                {
                    throw new Exception("AccountSyncInfo does not exist!");
                }

            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when addSyncedEntry(): " + ex.ToString());
            }
        }
    }
}
