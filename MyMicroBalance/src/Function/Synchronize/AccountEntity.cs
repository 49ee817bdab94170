/*
 * Synchronizes a single account between the local datamodel and the sync webservice, using the id,
 * datamodel, credentials and main form inherited from SyncEntity. push sends the local account,
 * then syncs the account's categories and then its entries through fresh EntitySynchronizer
 * instances, then pushes the account again. pull does the same in the other direction: it fetches
 * the server's copy, writes it into the datamodel, refreshes the main form, syncs categories then
 * entries, and stores the account again. Entries are only synced when the category sync succeeded.
 * harmonize swaps the local account id for the remote one.
 */
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Log;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance.Function.Synchronize
{
    using System;
    using System.Threading;
    using MyMicroBalance.Datamodel;
    using System.Runtime.Serialization;

    [DataContract]
    public class AccountEntity : SyncEntity
    {
        /// <summary>
        /// The owner name stored with the account; pull compares it with the login username before
        /// touching any data.
        /// </summary>
        protected string accountUserName;
        [DataMember]
        public string AccountUserName
        {
            get { return accountUserName; }
            set { accountUserName = value; }
        }

        /// <summary>
        /// Hands the shared sync arguments to the base class and keeps only the account owner name
        /// here.
        /// </summary>
        public AccountEntity(string id, DateTime date, string fingerprint, string name, string accountUserName,
            SyncOriginType syncOriginType, MyMicroBalance.Datamodel.Datamodel datamodel, string username,
            string password, MyMicroBalance.UserInterface.Main.Form1 mainForm)
            : base(id, date, fingerprint, name, syncOriginType, datamodel, username, password, mainForm)
        {
            this.accountUserName = accountUserName;
        }

        protected override bool push(SyncInformation syncInformation)
        {
            bool success = false;
            try
            {
                Account account = datamodel.getAccountFromAccountList(id);

                if (ConstantSettings.logging)
                {
                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Push Account: " + account.Id + "Account Name: " + account.Name);
                }
                // The && short-circuits, so pushAccount is never called when the id is not in the
                // local account list.
                if (account != null && syncWebserviceWrapper.pushAccount(username, password, account, false))
                {
                    // The account is recorded as pushed as soon as the first push succeeds, so it
                    // stays recorded even if the category or entry sync afterwards fails.
                    syncInformation.addSyncedAccount(this, SynEntitySyncAction.Pushed);
                    // Both timestamps are read once and passed to both synchronizers, so the
                    // category and entry passes work over the same time window.
                    DateTime lastSyncedDateTimeUTC = datamodel.getLastSyncDateTime();
                    DateTime lastUpdateUTCDateTime = datamodel.getLastUpdateDateTime();
                    EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, this.MainForm, username, password, lastSyncedDateTimeUTC, lastUpdateUTCDateTime, syncInformation);
                    // Syncs the categories of this account only, because the account id is passed
                    // as the scope.
                    success = entitySynchronizer.sync(SyncEntityType.Category, id);
                    if (success)
                    {
                        EntitySynchronizer entrySynchronizer = new EntitySynchronizer(datamodel, this.MainForm, username, password, lastSyncedDateTimeUTC, lastUpdateUTCDateTime, syncInformation);
                        success = entrySynchronizer.sync(SyncEntityType.Entry, id);

                        if (success)
                        {
                            // The account is pushed a second time after its children, and the
                            // method's result becomes the result of this final push.
                            success = syncWebserviceWrapper.pushAccount(username, password, account, false);
                        }
                    }
                }
            }
            catch (ThreadAbortException) {}
            catch (Exception ex)
            {
                success = false;
                exceptionHandler.logException("An error occured when push(): " + ex.ToString());
            }

            return success;
        }

        protected override bool pull(SyncInformation syncInformation)
        {
            bool success = false;
            try
            {
                // The comparison trims both names and lowercases them, so "User1 " and "user1"
                // match. On a mismatch the thrown exception is caught below and the method returns
                // false.
                if (accountUserName.Trim().ToLower().Equals(username.Trim().ToLower()))
                {
                    Account account = syncWebserviceWrapper.pullAccount(username, password, id);

                    if (ConstantSettings.logging)
                    {
                        WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Pull Account: " + account.Id + "Account Name: " + account.Name);
                    }

                    if (account != null)
                    {
                        // The pulled account is only recorded, and its children only synced, when
                        // the datamodel accepted it.
                        if (datamodel.addOrUpdateAccount(account, false, false))
                        {
                            syncInformation.addSyncedAccount(this, SynEntitySyncAction.Pulled);
                            // Reloads basic data so that the form update on the next lines sees
                            // the pulled account.
                            datamodel.reloadBasicDataFromDatasource();
                            if (this.MainForm != null)
                            {
                                this.MainForm.updateAccountControlsAfterSync();
                            }
                            DateTime lastSyncedDateTimeUTC = datamodel.getLastSyncDateTime();
                            DateTime lastUpdateUTCDateTime = datamodel.getLastUpdateDateTime();
                            EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, this.MainForm, username, password, lastSyncedDateTimeUTC, lastUpdateUTCDateTime, syncInformation);
                            success = entitySynchronizer.sync(SyncEntityType.Category, id);
                            if (success)
                            {
                                EntitySynchronizer entrySynchronizer = new EntitySynchronizer(datamodel, this.MainForm, username, password, lastSyncedDateTimeUTC, lastUpdateUTCDateTime, syncInformation);
                                success = entrySynchronizer.sync(SyncEntityType.Entry, id);

                                if (success)
                                {
                                    // The same pulled account object is stored again after
                                    // categories and entries have been synced, and that store
                                    // decides the result.
                                    success = datamodel.addOrUpdateAccount(account, false, false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Invalid Account Data in pull()!");
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when pull(): " + ex.ToString());
            }

            return success;
        }

        /// <summary>
        /// Renames the account in the datamodel first. The entity's own id is changed only when
        /// that succeeds, so on failure both keep the old id.
        /// </summary>
        public override bool harmonize(SyncEntity remoteEntity)
        {
            bool success = false;
            try
            {
                if (ConstantSettings.logging)
                {
                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Harmonize Account: " + Id + " Remote Category ID: " + remoteEntity.Id + "Account Name: " + name);
                }

                success = datamodel.replaceAccountId(id, remoteEntity.Id);
                if (success)
                {
                    id = remoteEntity.Id;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when harmonize(): " + ex.ToString());
            }

            return success;
        }
    }
}
