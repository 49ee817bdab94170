using System;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// This class is the Data Object for syned accounts
    /// </summary>
    public class AccountSyncInfo
    {
        /// <summary>
        /// the Exception handler instance for singleton pattern
        /// </summary>
        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// The Id of the syned account
        /// </summary>
        private string id;
        /// <summary>
        /// The Syne Action for this Account
        /// </summary>
        private SynEntitySyncAction accountSyncAction;
        /// <summary>
        /// The number of pulled Entries of this account
        /// </summary>
        private int pulledEntries;
        /// <summary>
        /// The number of pushed Entries of this account
        /// </summary>
        private int pushedEntries;
        /// <summary>
        /// the earliest pulled Entry Date for this account
        /// </summary>
        private DateTime earliestPulledEntryDateTime;
        /// <summary>
        /// the latest pulled Entry Date for this account
        /// </summary>
        private DateTime latestPulledEntryDateTime;
        /// <summary>
        /// The earliest pushed Entry Date for this account
        /// </summary>
        private DateTime earliestPushedEntryDateTime;
        /// <summary>
        /// the latest pushed Entry Date for this account
        /// </summary>
        private DateTime latestPushedEntryDateTime;
        /// <summary>
        /// the flag if Entries where pulled or not
        /// </summary>
        private bool entriesPulled;
        /// <summary>
        /// the flag if Entries where pushef or not
        /// </summary>
        private bool entriesPushed;

        /// <summary>
        /// The constructor of the AccountSyncInfo Class
        /// </summary>
        /// <param name="id">The Id of the syned account</param>
        /// <param name="accountSyncAction">The Sync Action for this Account</param>
        public AccountSyncInfo(string id, SynEntitySyncAction accountSyncAction)
        {
            this.id = id;
            this.accountSyncAction = accountSyncAction;
        }

        /// <summary>
        /// The Id of the synced account
        /// </summary>
        public string Id
        {
            get 
            {
                return id;
            }
        }

        /// <summary>
        /// The Sync Action for this Account
        /// </summary>
        public SynEntitySyncAction AccountSyncAction
        {
            get
            {
                return accountSyncAction;
            }
        }

        /// <summary>
        /// The number of pulled Entries of this account
        /// </summary>
        public int PulledEntries
        {
            get
            {
                return pulledEntries;
            }
            set
            {
                pulledEntries = value;
            }
        }

        /// <summary>
        /// The number of pushed Entries of this account
        /// </summary>
        public int PushedEntries
        {
            get
            {
                return pushedEntries;
            }
            set
            {
                pushedEntries = value;
            }
        }

        /// <summary>
        /// the earliest pulled Entry Date for this account
        /// </summary>
        public DateTime EarliestPulledEntryDateTime
        {
            get
            {
                return earliestPulledEntryDateTime;
            }
            set
            {
                earliestPulledEntryDateTime = value;
            }
        }

        /// <summary>
        /// the latest pulled Entry Date for this account
        /// </summary>
        public DateTime LatestPulledEntryDateTime
        {
            get
            {
                return latestPulledEntryDateTime;
            }
            set
            {
                latestPulledEntryDateTime = value;
            }
        }

        /// <summary>
        /// the earliest pushed Entry Date for this account
        /// </summary>
        public DateTime EarliestPushedEntryDateTime
        {
            get
            {
                return earliestPushedEntryDateTime;
            }
            set
            {
                earliestPushedEntryDateTime = value;
            }
        }

        /// <summary>
        /// the latest pushed Entry Date for this account
        /// </summary>
        public DateTime LatestPushedEntryDateTime
        {
            get
            {
                return latestPushedEntryDateTime;
            }
            set
            {
                latestPushedEntryDateTime = value;
            }
        }

        /// <summary>
        /// the flag if Entries where pulled or not
        /// </summary>
        public bool EntriesPulled
        {
            get
            {
                return entriesPulled;
            }
        }

        /// <summary>
        /// the flag if Entries where pushef or not
        /// </summary>
        public bool EntriesPushed
        {
            get
            {
                return entriesPushed;
            }
        }

        /// <summary>
        /// This method increments the pushed or pulled counter dpending on the syncAction. Furthermore it sets some flags and dates 
        /// </summary>
        /// <param name="entryEntity">The synced entry Entity</param>
        /// <param name="entitySyncAction">The Sync action</param>
        public void addSyncedEntry(EntryEntity entryEntity, SynEntitySyncAction entitySyncAction)
        {
            // exceptionHandler is never assigned in this class, so an exception here would fail
            // again inside the catch.
            try
            {
                if (entitySyncAction.Equals(SynEntitySyncAction.Pulled))
                {
                    pulledEntries++;
                    // The first entry of a direction sets both its earliest and latest date. Until
                    // then both stay at DateTime.MinValue, so check EntriesPulled or EntriesPushed
                    // before reading them.
                    if (!entriesPulled)
                    {
                        earliestPulledEntryDateTime = entryEntity.Date;
                        latestPulledEntryDateTime = entryEntity.Date;
                    }
                    else
                    {
                        // Later entries only widen the range: dates 3 May, 1 May and 7 May give
                        // earliest 1 May and latest 7 May.
                        if (earliestPulledEntryDateTime > entryEntity.Date)
                        {
                            earliestPulledEntryDateTime = entryEntity.Date;
                        }

                        if (latestPulledEntryDateTime < entryEntity.Date)
                        {
                            latestPulledEntryDateTime = entryEntity.Date;
                        }
                    }

                    entriesPulled = true;
                }
                else if (entitySyncAction.Equals(SynEntitySyncAction.Pushed))
                {
                    pushedEntries++;
                    if (!entriesPushed)
                    {
                        earliestPushedEntryDateTime = entryEntity.Date;
                        latestPushedEntryDateTime = entryEntity.Date;
                    }
                    else
                    {
                        if (earliestPushedEntryDateTime > entryEntity.Date)
                        {
                            earliestPushedEntryDateTime = entryEntity.Date;
                        }

                        if (latestPushedEntryDateTime < entryEntity.Date)
                        {
                            latestPushedEntryDateTime = entryEntity.Date;
                        }
                    }

                    entriesPushed = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when addSyncedEntry(): " + ex.ToString());
            }
        }
    }
}
