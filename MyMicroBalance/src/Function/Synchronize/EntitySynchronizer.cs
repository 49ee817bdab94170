/*
 * Compares the local datamodel's entities of one type with the remote ones, sorts them into match
 * groups, merges pairs that need it, and then pushes or pulls each entity that differs.
 * separateEntitiesToLists fills the shared list fields by calling SyncEntity.match on every local
 * and remote pair. Both sync and the balance checks read those lists afterwards, so that call must
 * run first in each of them. Only the unchecked lists are replaced on each pass; the other lists
 * keep whatever earlier passes added. ComputeEntryDiffBundleForAccount uses a fresh instance, so
 * this instance's lists stay untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Synchronize.ReferencePairs;
using MyMicroBalance.Log;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Synchronize
{
    public class EntitySynchronizer
    {
        /// <summary>
        /// Shared singleton; every catch block in this class logs through it instead of rethrowing.
        /// </summary>
        ExceptionHandler exceptionHandler;
        /// <summary>
        /// Built in the constructor from the datamodel, form and credentials; getEntityListByType
        /// fetches every local and remote entity list through it.
        /// </summary>
        SyncEntityMapper syncEntityMapper;
        /// <summary>
        /// Date of the last remote balance per balance id.
        /// </summary>
        internal Dictionary<string, DateTime> RemoteBalanceEndMonths { get; } = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Remote balance names keyed by balance id.
        /// </summary>
        internal Dictionary<string, string> RemoteBalanceNames { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Datamodel.Datamodel datamodel;
        UserInterface.Main.Form1 mainForm;

        String username;
        String password;

        /// <summary>
        /// Handed to the mapper for entry lists (together with lastUpdate) and for settings lists.
        /// ComputeEntryDiffBundleForAccount places its window bounds here.
        /// </summary>
        DateTime lastSync;
        DateTime lastUpdate;

        /// <summary>
        /// Passed to every SyncEntity.sync call; its ReferencePairs, when not null, filters
        /// settings and entries in separateEntitiesToLists.
        /// </summary>
        SyncInformation syncInformation;

        /// <summary>
        /// Entities not yet paired with the other side; separateEntitiesToLists removes paired ones
        /// and then copies what is left into syncableEntities.
        /// </summary>
        List<SyncEntity> uncheckedLocaleEntities;
        List<SyncEntity> uncheckedRemoteEntities;
        /// <summary>
        /// Entities found identical on both sides, or successfully pushed or pulled in sync.
        /// </summary>
        List<SyncEntity> synchronizedEntities;

        /// <summary>
        /// Local and remote pairs with different ids that need harmonize before syncing:
        /// same-fingerprint pairs from SyncEntity.match, plus pairs found by AccountEntityMatcher.
        /// </summary>
        List<KeyValuePair<SyncEntity, SyncEntity>> mustMatchEntities;
        List<SyncEntity> mustMatchEntitiesList;

        /// <summary>
        /// Entities whose origin side wins. In sync, each one pushes if it is local and pulls if it
        /// is remote.
        /// </summary>
        List<SyncEntity> syncableEntities;
        List<SyncEntity> deleteableEntities;

        /// <summary>
        /// uncheckedRemoteEntities stays null here; separateEntitiesToLists assigns it before any
        /// code reads it.
        /// </summary>
        public EntitySynchronizer(Datamodel.Datamodel datamodel, UserInterface.Main.Form1 mainForm, string username, string password, DateTime lastSync, DateTime lastUpdate, SyncInformation syncInformation)
        {
            if (ConstantSettings.logging)
            {
                WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, GetType().Name.ToString(), "Create new EntitySynchronizer");
            }
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
            this.mainForm = mainForm;
            this.username = username;
            this.password = password;
            this.lastSync = lastSync;
            this.lastUpdate = lastUpdate;
            this.syncInformation = syncInformation;
            this.syncEntityMapper = new SyncEntityMapper(this.datamodel, this.mainForm, this.username, this.password);
            this.uncheckedLocaleEntities = new List<SyncEntity>();
            this.synchronizedEntities = new List<SyncEntity>();
            this.mustMatchEntities = new List<KeyValuePair<SyncEntity, SyncEntity>>();
            this.mustMatchEntitiesList = new List<SyncEntity>();
            this.syncableEntities = new List<SyncEntity>();
            this.deleteableEntities = new List<SyncEntity>();
        }

        /// <summary>
        /// Sammelt die Eintraege eines Kontos, die nur lokal bzw. nur remote vorhanden sind.
        /// </summary>
        public EntryDiffBundle ComputeEntryDiffBundleForAccount(string inAccountId, DateTime fromInclusive, DateTime toExclusive)
        {
            // Built before the try so that a failure still returns a bundle. The name falls back
            // to the id when the datamodel is null or the lookup yields null.
            var bundle = new EntryDiffBundle
            {
                AccountId = inAccountId,
                AccountName = datamodel?.getAccountNameById(inAccountId) ?? inAccountId
            };
            try
            {
                // A blank id throws into the catch below. The caller then gets the bundle with
                // only its id and name filled.
                if (string.IsNullOrWhiteSpace(inAccountId))
                {
                    throw new Exception("inAccountId must not be empty for entry diff bundle.");
                }

                // A separate instance keeps this instance's list fields unchanged, and passes the
                // window bounds to the mapper in the lastSync and lastUpdate slots.
                var fresh = new EntitySynchronizer(datamodel, mainForm, username, password, fromInclusive, toExclusive, syncInformation);
                var localeEntries = fresh.getEntityListByType(SyncEntityType.Entry, SyncOriginType.Datamodel, inAccountId)
                                    ?? new List<SyncEntity>();
                var remoteEntries = fresh.getEntityListByType(SyncEntityType.Entry, SyncOriginType.Remote, inAccountId)
                                    ?? new List<SyncEntity>();

                // Filters again with the half-open window [fromInclusive, toExclusive). With a
                // window from Jan 1 to Feb 1, an entry dated Feb 1 00:00 is left out.
                localeEntries = localeEntries.Where(se => se != null && se.Date >= fromInclusive && se.Date < toExclusive).ToList();
                remoteEntries = remoteEntries.Where(se => se != null && se.Date >= fromInclusive && se.Date < toExclusive).ToList();

                // Groups ids case-insensitively and keeps the first of each group, so duplicate
                // ids collapse to one entity. Entries with blank ids end up in neither result
                // list.
                Dictionary<string, SyncEntity> localById = localeEntries.Where(se => !string.IsNullOrWhiteSpace(se.Id))
                    .GroupBy(se => se.Id, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
                Dictionary<string, SyncEntity> remoteById = remoteEntries.Where(se => !string.IsNullOrWhiteSpace(se.Id))
                    .GroupBy(se => se.Id, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

                // Example: local ids {A, B} and remote ids {b, C} give RemoteOnly C and LocalOnly
                // A. B and b count as the same id because the comparer ignores case.
                foreach (var rid in remoteById.Keys)
                {
                    if (!localById.ContainsKey(rid))
                    {
                        bundle.RemoteOnly.Add(remoteById[rid]);
                    }
                }
                foreach (var lid in localById.Keys)
                {
                    if (!remoteById.ContainsKey(lid))
                    {
                        bundle.LocalOnly.Add(localById[lid]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so the caller can't tell a failure from a bundle with
                // no differences.
                exceptionHandler.logException("ComputeEntryDiffBundleForAccount() failed: " + ex);
            }
            return bundle;
        }

        /// <summary>
        /// Returns true only when separation succeeds and leaves nothing to sync or unchecked on
        /// either side. A failed separation leaves the result false.
        /// </summary>
        public bool checkBalanceEquality()
        {
            bool ret = false;
            try
            {
                // An empty account id fetches balances for all accounts. The same call also
                // refills RemoteBalanceEndMonths and RemoteBalanceNames.
                if (this.separateEntitiesToLists(SyncEntityType.Balance, string.Empty))
                {
                    // Pairs placed in mustMatchEntities are not counted here.
                    if(this.syncableEntities.Count > 0 || this.uncheckedLocaleEntities.Count > 0 || this.uncheckedRemoteEntities.Count > 0)
                    {
                        ret = false;
                    }
                    else
                    {
                        ret = true;
                    }
                }
            }
            catch(Exception ex)
            {
                ret = false;
                this.exceptionHandler.logException("An error occured when checkBalanceEquality(): " + ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Same test as checkBalanceEquality, but on a mismatch it also reports which balances
        /// differ. When separation fails, Success keeps ResultObject's default.
        /// </summary>
        public ResultObject checkBalanceEqualityWithFeedback()
        {
            ResultObject resultObject = new ResultObject();
            try
            {
                if (this.separateEntitiesToLists(SyncEntityType.Balance, string.Empty))
                {
                    bool hasMismatch = this.syncableEntities.Count > 0 || this.uncheckedLocaleEntities.Count > 0 || this.uncheckedRemoteEntities.Count > 0;
                    if (hasMismatch)
                    {
                        resultObject.Success = false;

                        HashSet<string> affectedIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        HashSet<string> affectedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                        // Skips null entities and blank ids or names. The case-insensitive sets
                        // drop repeats that differ only in case.
                        void Collect(IEnumerable<SyncEntity> list)
                        {
                            foreach (SyncEntity entity in list)
                            {
                                if (!string.IsNullOrWhiteSpace(entity?.Id))
                                {
                                    affectedIds.Add(entity.Id);
                                }
                                if (!string.IsNullOrWhiteSpace(entity?.Name))
                                {
                                    affectedNames.Add(entity.Name);
                                }
                            }
                        }

                        Collect(this.syncableEntities);
                        Collect(this.uncheckedLocaleEntities);
                        Collect(this.uncheckedRemoteEntities);

                        // Must-match pairs add their ids and names only when another list has
                        // already flagged a mismatch; on their own they don't change Success.
                        foreach (KeyValuePair<SyncEntity, SyncEntity> pair in this.mustMatchEntities)
                        {
                            Collect(new[] { pair.Key, pair.Value });
                        }

                        // Msg holds the comma-joined names, or a dictionary word when no entity
                        // had a name. ResObject receives the id list.
                        resultObject.Msg = affectedNames.Count > 0
                            ? string.Join(", ", affectedNames)
                            : Dictionary.getWord("affectedaccounts");
                        resultObject.ResObject = affectedIds.ToList();
                    }
                    else
                    {
                        resultObject.Success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                resultObject.Success = false;
                this.exceptionHandler.logException("An error occured when checkBalanceEqualityWithFeedback(): " + ex.ToString());
            }
            return resultObject;
        }

        /// <summary>
        /// An empty account id only works for Property, Account, Balance and Settings; Category and
        /// Entry throw below.
        /// </summary>
        public bool sync(SyncEntityType syncEntityType) { return sync(syncEntityType, string.Empty); }

        /// <summary>
        /// Runs in two phases. First it harmonizes must-match pairs, then it pushes or pulls each
        /// syncable entity. A failure in either phase stops the run and returns false.
        /// </summary>
        public bool sync(SyncEntityType syncEntityType, string inAccount)
        {
            bool ret = false;
            try
            {
                if (ConstantSettings.logging)
                {
                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Sync: " + syncEntityType.ToString() + " in Account ID: " + inAccount);
                }
                // Category and Entry lists are scoped to one account, so an empty id throws. The
                // outer catch turns that into a false result.
                if (syncEntityType.Equals(SyncEntityType.Category) || syncEntityType.Equals(SyncEntityType.Entry))
                {
                    if (inAccount.Equals(String.Empty))
                    {
                        throw new Exception("inAccount is not allowed to be empty");
                    }
                }

                if (this.separateEntitiesToLists(syncEntityType, inAccount))
                {
                    // Works on a copy because successful pairs are removed from mustMatchEntities
                    // inside the loop.
                    List<KeyValuePair<SyncEntity, SyncEntity>> auxMustMatchEntities = new List<KeyValuePair<SyncEntity, SyncEntity>>(this.mustMatchEntities);

                    //for the progress bar
                    SingletonProgressBar spBar = this.mainForm != null ? this.mainForm.getSingletonProgressBar() : SingletonProgressBar.getInstance();
                    double increasePerRun = 0;
                    if (auxMustMatchEntities.Count > 0)
                    {
                        // Example: 4 pairs give 25, so the progress reads 0, 25, 50 and 75 before
                        // each pair.
                        increasePerRun = 100d / auxMustMatchEntities.Count;
                    }
                    int entityOrdinalMatch = 0;

                    // With no pairs, ret starts as true so the push and pull phase still runs;
                    // otherwise each harmonize result decides it.
                    bool spBarStarted = auxMustMatchEntities.Count > 0;
                    bool currentAccountChanged = false;
                    StopWorkingProgressBarForm stopWorkingProgressBarMatch = null;

                    if (spBarStarted)
                    {
                        stopWorkingProgressBarMatch = mainForm.showStopWorkingProgressBarForm(StopWorkingProgressBarType.SynchronizationMatchesValues);
                    }
                    else
                    {
                        ret = true;
                    }

                    //match entities eventual diff.
                    foreach (KeyValuePair<SyncEntity, SyncEntity> kvPair in auxMustMatchEntities)
                    {
                        spBar.setState(Dictionary.getWord("merge") + " " + kvPair.Key.Name.ToString(), Convert.ToInt32(increasePerRun * entityOrdinalMatch));
                        stopWorkingProgressBarMatch.setState(Convert.ToInt32(increasePerRun * entityOrdinalMatch));
                        entityOrdinalMatch = entityOrdinalMatch + 1;

                        //if harmonize name of current account id is different from current, make update
                        if (syncEntityType.Equals(SyncEntityType.Account) && kvPair.Key.Id.Equals(this.datamodel.CurrentAccount.Id))
                        {
                            currentAccountChanged = true;
                        }
                        else if (!inAccount.Equals(String.Empty) && inAccount.Equals(this.datamodel.CurrentAccount.Id))
                        {
                            currentAccountChanged = true;
                        }

                        //Debug
                        Console.WriteLine("Harmonize: Type " + kvPair.Key.GetType()?.ToString() + " Name: " + kvPair.Key.Name + " ID: " + kvPair.Key.Id);

                        // The local entity merges with its remote partner. On success, whichever
                        // one has the later Date is queued for sync, and the remote one wins on
                        // equal dates.
                        if (kvPair.Key.harmonize(kvPair.Value))
                        {
                            //replace older entity with newer one to enable synchronisation
                            if (kvPair.Key.Date > kvPair.Value.Date)
                            {
                                this.syncableEntities.Add(kvPair.Key);
                            }
                            else
                            {
                                this.syncableEntities.Add(kvPair.Value);
                            }

                            this.mustMatchEntities.Remove(kvPair);

                            ret = true;
                        }
                        else
                        {
                            // The first failed merge stops matching and, because ret is false,
                            // also skips the push and pull phase.
                            ret = false;
                            break;
                        }
                    }

                    // Runs only when a matching form was opened. It reloads basic data so the GUI
                    // can read the merged values.
                    if (spBarStarted)
                    {
                        this.datamodel.reloadBasicDataFromDatasource();

                        //definetly update gui objects if eventually content for current account ID has changed
                        if (currentAccountChanged)
                        {
                            // Types without a case here, such as Balance and Settings, hit the
                            // default branch, which throws into the outer catch and ends with
                            // false.
                            switch (syncEntityType)
                            {
                                case SyncEntityType.Property:
                                    this.mainForm.updatePropertyControlsAfterSync();
                                    break;
                                case SyncEntityType.Account:
                                    this.mainForm.updateAccountControlsAfterSync();
                                    break;
                                case SyncEntityType.Category:
                                    this.mainForm.refreshAllCategories();
                                    break;
                                case SyncEntityType.Entry:
                                    this.mainForm.updateIncomeOutcomeListViews(true);
                                    break;
                                default:
                                    throw new Exception("SyncEntityType unknowen");
                            }
                        }
                        mainForm.closeStopWorkingProgressBarForm();
                    }

                    if (ret)
                    {
                        //sync
                        List<SyncEntity> toBeSyncedEntities = new List<SyncEntity>(this.syncableEntities);

                        //for the progress bar
                        increasePerRun = 0;
                        if (toBeSyncedEntities.Count > 0)
                        {
                            increasePerRun = 100d / toBeSyncedEntities.Count;
                        }
                        
                        entityOrdinalMatch = 0;

                        foreach (SyncEntity syncEntity in toBeSyncedEntities)
                        {
                            string entityTypeDescription = "";
                            if (syncEntityType.Equals(SyncEntityType.Account))
                            {
                                entityTypeDescription = " " + Dictionary.getWord("account");
                            }
                            else if(syncEntityType.Equals(SyncEntityType.Category))
                            {
                                entityTypeDescription = " " + Dictionary.getWord("Category");
                            }
                            else if (syncEntityType.Equals(SyncEntityType.Entry))
                            {
                                entityTypeDescription = " " + Dictionary.getWord("entry");
                            }
                            else if (syncEntityType.Equals(SyncEntityType.Property))
                            {
                                entityTypeDescription = " " + Dictionary.getWord("property");
                            }
                            else if (syncEntityType.Equals(SyncEntityType.Balance))
                            {
                                entityTypeDescription = " " + Dictionary.getWord("balance");
                            }
                            else if (syncEntityType.Equals(SyncEntityType.Settings))
                            {
                                entityTypeDescription = " " + Dictionary.getWord("settings");
                            }

                            // The count shows entities already done, starting at 0. With three
                            // entities the text reads "(0/3)", "(1/3)" and "(2/3)".
                            spBar.setState(Dictionary.getWord("dosync") + entityTypeDescription + " (" + entityOrdinalMatch.ToString() + "/" + toBeSyncedEntities.Count.ToString() + ") " + syncEntity.Name.ToString(), Convert.ToInt32(increasePerRun * entityOrdinalMatch));
                            entityOrdinalMatch = entityOrdinalMatch + 1;

                            // Each entity pushes or pulls according to its own origin. The first
                            // failure stops the loop, and the remaining entities stay in
                            // syncableEntities.
                            if (syncEntity.sync(this.syncInformation))
                            {
                                this.synchronizedEntities.Add(syncEntity);
                                this.syncableEntities.Remove(syncEntity);

                                ret = true;
                            }
                            else
                            {
                                ret = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                mainForm?.closeStopWorkingProgressBarForm();
            }
            catch (Exception ex)
            {
                // Any other failure closes the form, logs the exception and reports false.
                ret = false;
                mainForm?.closeStopWorkingProgressBarForm();
                this.exceptionHandler.logException("An error occured when sync(): " + ex.ToString());
            }

            return ret;
        }

        //There shouldn't be a mix of entities from the locales datamodel and different origins but in special cases it is nescessary like merging a category with the datamodels remote data
        private bool separateEntitiesToLists(SyncEntityType syncEntityType, string inAccount)
        {
            // Each local entity is paired with the first remaining remote entity whose match state
            // is not None. Whatever is left unpaired on either side becomes syncable.
            bool ret = false;
            SyncEntityState match = SyncEntityState.None;
            try
            {
                //Get lists
                this.uncheckedLocaleEntities = this.getEntityListByType(syncEntityType, SyncOriginType.Datamodel, inAccount);
                this.uncheckedRemoteEntities = this.getEntityListByType(syncEntityType, SyncOriginType.Remote, inAccount);

                ReferencePairSynchronizer pairSync = syncInformation.ReferencePairs;
                if (pairSync != null)
                {
                    // In this mode the setting with this name is dropped from both sides, so it is
                    // neither compared nor synced.
                    if (syncEntityType == SyncEntityType.Settings && pairSync.ExcludeModeFromSettings)
                    {
                        this.uncheckedLocaleEntities.RemoveAll(e => e.Name == "transferReferencedEntries");
                        this.uncheckedRemoteEntities.RemoveAll(e => e.Name == "transferReferencedEntries");
                    }
                    else if (syncEntityType == SyncEntityType.Entry)
                    {
                        List<SyncEntity> locale = this.uncheckedLocaleEntities;
                        List<SyncEntity> remote = this.uncheckedRemoteEntities;
                        // Every id is captured with its side flag before the deferral checks,
                        // because IsDeferred runs only after both capture loops have finished.
                        foreach (SyncEntity e in locale) { pairSync.Capture(inAccount, e.Id, false); }
                        foreach (SyncEntity e in remote) { pairSync.Capture(inAccount, e.Id, true); }
                        this.uncheckedLocaleEntities.RemoveAll(e => pairSync.IsDeferred(inAccount, e.Id));
                        this.uncheckedRemoteEntities.RemoveAll(e => pairSync.IsDeferred(inAccount, e.Id));
                    }
                }

                if (syncEntityType == SyncEntityType.Balance)
                {
                    // Cleared first so the maps hold only this pass's remote balances. With
                    // duplicate ids, the last entity's date and name are kept.
                    this.RemoteBalanceEndMonths.Clear();
                    this.RemoteBalanceNames.Clear();
                    foreach (SyncEntity remoteBalance in this.uncheckedRemoteEntities)
                    {
                        this.RemoteBalanceEndMonths[remoteBalance.Id] = remoteBalance.Date;
                        this.RemoteBalanceNames[remoteBalance.Id] = remoteBalance.Name;
                    }
                }

                // Iterates over copies because the loop removes entities from the unchecked lists.
                List<SyncEntity> auxUncheckedLocaleEntities = new List<SyncEntity>(this.uncheckedLocaleEntities);
                List<SyncEntity> auxUncheckedRemoteEntities = new List<SyncEntity>(this.uncheckedRemoteEntities);



                //Compare entities
                foreach (SyncEntity syncLocaleEntity in auxUncheckedLocaleEntities)
                {
                    foreach (SyncEntity syncRemoteEntity in auxUncheckedRemoteEntities)
                    {
                        // A remote entity removed from the unchecked list is still in the copy, so
                        // it is skipped here to keep a later local entity from matching it again.
                        if (!this.uncheckedRemoteEntities.Contains(syncRemoteEntity))
                        {
                            continue;
                        }
                        // A local entity that gets None from every remote entity stays unchecked.
                        match = syncLocaleEntity.match(syncRemoteEntity);
                        bool gotNotMatch = false;

                        switch (match)
                        {
                            case SyncEntityState.Synchrone:
                                this.synchronizedEntities.Add(syncLocaleEntity);
                                this.uncheckedLocaleEntities.Remove(syncLocaleEntity);
                                this.synchronizedEntities.Add(syncRemoteEntity);
                                this.uncheckedRemoteEntities.Remove(syncRemoteEntity);
                                gotNotMatch = true;
                                break;
                            // The remote entity is dropped and only the local one is queued,
                            // because pushing it replaces the remote version.
                            case SyncEntityState.SyncLocaleToServer:
                                this.syncableEntities.Add(syncLocaleEntity);
                                this.uncheckedLocaleEntities.Remove(syncLocaleEntity);
                                this.uncheckedRemoteEntities.Remove(syncRemoteEntity);
                                gotNotMatch = true;
                                break;
                            case SyncEntityState.SyncServerToLocale:
                                this.syncableEntities.Add(syncRemoteEntity);
                                this.uncheckedLocaleEntities.Remove(syncLocaleEntity);
                                this.uncheckedRemoteEntities.Remove(syncRemoteEntity);
                                gotNotMatch = true;
                                break;
                            // Ids differ but the fingerprints match; sync has to harmonize the
                            // pair before either side is synced.
                            case SyncEntityState.MustMatch:
                                this.mustMatchEntities.Add(new KeyValuePair<SyncEntity, SyncEntity>(syncLocaleEntity, syncRemoteEntity));
                                this.uncheckedLocaleEntities.Remove(syncLocaleEntity);
                                this.uncheckedRemoteEntities.Remove(syncRemoteEntity);
                                gotNotMatch = true;
                                break;
                            case SyncEntityState.None:
                                //do nothing
                                gotNotMatch = false;
                                break;
                            default:
                                throw new Exception("SyncEntityState unknowen");
                        }

                        // Ends the inner loop so that one local entity pairs with at most one
                        // remote entity.
                        if(gotNotMatch)
                        {
                            break;
                        }

                    }
                }



                // From here on, only a failed account match can turn the result false.
                ret = true;
                //Match accounts with same names but different id's
                if(syncEntityType.Equals(SyncEntityType.Account))
                {
                    // Account pairs with different ids go through AccountEntityMatcher. If
                    // matching fails, the result is false, yet the leftovers below are still added
                    // to syncableEntities.
                    if (this.uncheckedLocaleEntities.Count > 0 && this.uncheckedRemoteEntities.Count > 0)
                    {
                        AccountEntityMatcher matcher = new AccountEntityMatcher(this.uncheckedLocaleEntities, this.uncheckedRemoteEntities, this.mainForm);

                        if (matcher.matchAccounts())
                        {
                            this.uncheckedLocaleEntities = matcher.UncheckedLocaleEntities;
                            this.uncheckedRemoteEntities = matcher.UncheckedRemoteEntities;

                            this.mustMatchEntities.AddRange(matcher.MustMatchEntities);
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                }

                //Move unchecked entities to syncableEntities to match them, resolve different id's.
                this.syncableEntities.AddRange(this.uncheckedLocaleEntities);
                this.syncableEntities.AddRange(this.uncheckedRemoteEntities);
            }
            catch (Exception ex)
            {
                ret = false;
                this.exceptionHandler.logException("An error occured when compare(): " + ex.ToString());
            }

            return ret;
        }


        /// <summary>
        /// Routes to the mapper by type. Category and Entry are scoped to inAccount; Entry also
        /// receives lastSync and lastUpdate, and Settings receives lastSync.
        /// </summary>
        private List<SyncEntity> getEntityListByType(SyncEntityType syncEntityType, SyncOriginType syncOriginType, string inAccount)
        {
            List<SyncEntity> retList = null;
            try
            {
                switch (syncEntityType)
                {
                    case SyncEntityType.Property:
                        retList = this.syncEntityMapper.getPropertyEntityList(syncOriginType);
                        break;
                    case SyncEntityType.Account:
                        retList = this.syncEntityMapper.getAccountEntityList(syncOriginType);
                        break;
                    case SyncEntityType.Category:
                        retList = this.syncEntityMapper.getCategoryEntityList(syncOriginType, inAccount);
                        break;
                    case SyncEntityType.Entry:
                        retList = this.syncEntityMapper.getEntryEntityList(syncOriginType, inAccount, this.lastSync, this.lastUpdate);
                        break;
                    case SyncEntityType.Balance:
                        retList = this.syncEntityMapper.getBalanceEntityList(syncOriginType);
                        break;
                    case SyncEntityType.Settings:
                        retList = this.syncEntityMapper.getSettingsEntityList(syncOriginType, this.lastSync);
                        break;
                    default:
                        throw new Exception("SyncEntityType unknowen");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown type, is rethrown as a new exception carrying
                // the inner text, so callers' catch blocks handle it.
                throw new Exception("An error occured when getEntityListByType(): " + ex.ToString());
            }

            return retList;
        }
    }
}
