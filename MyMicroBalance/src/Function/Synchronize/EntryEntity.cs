/*
 * Synchronizes a single entry that belongs to the account in InAccountId. Push looks up the local
 * entry and sends it through the web service wrapper. Pull fetches the remote entry and adds or
 * updates it in the local account. Harmonize renames the local entry to the remote ID. When
 * ReferencePairs is present, it captures the entry first and may defer it, and a deferred entry
 * reports success without any transfer. Any other false result is recorded in Diagnostics.
 */
using System;
using System.Linq;
using System.Threading;
using MyMicroBalance.Function.IO.Config;
using System.Runtime.Serialization;
using MyMicroBalance.Log;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.Function.Synchronize
{
    [DataContract]
	public class EntryEntity : SyncEntity
	{
		// data Members
        private string inAccountId;

		// public properties
        [DataMember]
        public string InAccountId
        {
            get { return inAccountId; }
            set { inAccountId = value; }
        }

		// constructor
        public EntryEntity(string id, DateTime date, string fingerprint, string name, string inAccountId, SyncOriginType syncOriginType, Datamodel.Datamodel datamodel, string username, string password, UserInterface.Main.Form1 mainForm) :
            base(id, date, fingerprint, name, syncOriginType, datamodel, username, password, mainForm)
		{
            this.inAccountId = inAccountId;
		}

        protected override bool push(SyncInformation syncInformation)
        {
            // This capture uses only IDs, before the account is looked up. A deferral returns
            // true, so no push happens and no failure is recorded.
            if (syncInformation.ReferencePairs != null) { syncInformation.ReferencePairs.Capture(inAccountId, id, false); if (syncInformation.ReferencePairs.IsDeferred(inAccountId, id)) return true; }
            bool result = false;

            Entry entry = null;
            // push entry
            try
            {
                Account account = datamodel.getAccountFromAccountList(inAccountId);
                // A missing account or entry leaves result false.
                if (account != null)
                {
                    entry = account.getEntry(id);
                    if (entry == null)
                    { // retry...
                        entry = account.getEntry(id);
                    }
                    if (entry != null)
                    {
                        // The capture runs again with the full entry, which can defer it at this
                        // later point.
                        if (syncInformation.ReferencePairs != null) { syncInformation.ReferencePairs.CaptureEntry(entry); if (syncInformation.ReferencePairs.IsDeferred(inAccountId, id)) return true; }
                        if (ConstantSettings.logging)
                        {
                            WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Push Entry: " + entry.Id + "Account Name: " + account.Name);
                    }
                        // Balance recalculation is requested before pushing, whether or not the
                        // push succeeds. The transfer account is included only when the user is
                        // its account master.
                        syncInformation.requireBalanceRecalculation(inAccountId);
                        Account owner=datamodel.getAccountFromAccountList(entry.TransferAccountId);
                        if(owner!=null && owner.UserIsAccountMaster)syncInformation.requireBalanceRecalculation(owner.Id);
                        result = syncWebserviceWrapper.pushEntry(this.username, this.password, entry, this.inAccountId, false);
                        // The entry is recorded as pushed only when the wrapper reports success.
                        if (result)
                        {
                            syncInformation.addSyncedEntry(this, SynEntitySyncAction.Pushed);
                        }
                    }
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when push(): " + e.ToString());
            }

            // Exceptions, a missing account or entry, and a rejected push all end up recording
            // this single failure.
            if (!result) syncInformation.Diagnostics?.fail("Entries","PushEntry","EntryPushFailed");
            return result;
        }

        protected override bool pull(SyncInformation syncInformation)
        {
            // Same capture-and-defer step as in push, but flagged for the pull direction.
            if (syncInformation.ReferencePairs != null) { syncInformation.ReferencePairs.Capture(inAccountId, id, true); if (syncInformation.ReferencePairs.IsDeferred(inAccountId, id)) return true; }
            bool result = false;

            // pull entry
            try
            {
                Account account = datamodel.getAccountFromAccountList(inAccountId);
                if (account != null)
                {
                    // A null result from the remote leaves result false.
                    Entry entry = syncWebserviceWrapper.pullEntry(username, password, id, inAccountId);
                    if (ConstantSettings.logging)
                    {
                        // The null-conditional is needed because the entry may still be null at
                        // this point.
                        WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Pull Entry: " + entry?.Id + "Account Name: " + account.Name);
                    }
                    if (entry != null)
                    {
                        // The downloaded entry is captured before it is written, so a deferral
                        // leaves the local account untouched.
                        if (syncInformation.ReferencePairs != null) { syncInformation.ReferencePairs.CaptureDownloadedEntry(entry); if (syncInformation.ReferencePairs.IsDeferred(inAccountId, id)) return true; }
                        // The account returns the ID it actually stored, and a different ID makes
                        // the pull count as failed.
                        String savedEntryId = account.addOrUpdateEntry(entry, false/*don't save*/, true/*sync*/, entry.TransferAccountId, entry.TransferEntryId, this.MainForm.objParameter.getEntryTransferType());
                        // check whether the entry id of the entry saved into the account equals with entries id from the webservice
                        if (savedEntryId.Equals(entry.Id))
                        {
                            result = true;
                            syncInformation.addSyncedEntry(this, SynEntitySyncAction.Pulled);
                            // Balances are invalidated for both the owning account and the
                            // transfer account.
                            syncInformation.invalidateBalanceResult(inAccountId);
                            syncInformation.invalidateBalanceResult(entry.TransferAccountId);
                            // Update account view if this account is currently active. Via summmary or detail view
                            if (this.MainForm != null && datamodel.CurrentAccount != null && datamodel.CurrentAccount.Id.Equals(account.Id))
                            {
                                // The lists are refreshed only when a main form exists and this
                                // account is the current one.
                                this.MainForm.updateIncomeOutcomeListViews(true);
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when pull(): " + e.ToString());
            }

            if (!result) syncInformation.Diagnostics?.fail("Entries","PullEntry","EntryPullFailed");
            return result;
        }

        // public methods



        // harmonize with both out of sync guids
        public override bool harmonize(SyncEntity remoteEntity)
		{
            bool success = false;
            try
            {
                if (ConstantSettings.logging)
                {
                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Harmonize Entry: " + this.Id + " Remote Category ID: " + remoteEntity.Id + "Account ID: " + this.inAccountId);
                }
                // The local id changes only if the datamodel replacement succeeded, which keeps
                // the entity and the datamodel in step.
                success = datamodel.replaceEntryId(this.id, remoteEntity.Id, this.inAccountId);
                if (success)
                {
                    this.id = remoteEntity.Id;
                }
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when harmonize(): " + e.ToString());
            }

			return success;
		}
	}
}
