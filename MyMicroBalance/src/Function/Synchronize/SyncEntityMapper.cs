/*
 * Builds lists of SyncEntity objects for properties, accounts, categories, entries, balances and
 * settings, taken either from the local Datamodel or from the server through
 * SyncWebserviceWrapper. Every get method branches on SyncOriginType. Local walks the datamodel
 * and creates entities carrying id, update time, fingerprint, name and the stored credentials.
 * Remote asks the wrapper and casts its result object to a SyncEntity list. Errors are rethrown as
 * a new Exception whose message embeds the original, so callers must catch them; an origin that is
 * neither Local nor Remote yields an empty list.
 */
namespace MyMicroBalance.Function.Synchronize
{
    using System;
    using System.Collections.Generic;
    using MyMicroBalance.Datamodel;
    using MyMicroBalance.Function.Error;
    using MyMicroBalance.Function.Localisation;
    using MyMicroBalance.Function.Utility;
    using Result = MyMicroBalance.MmbmSyncService.Result;
    using MyMicroBalance.UserInterface.Main;

    /// <summary>
    /// Holds one set of credentials and hands them to every entity and remote call it makes.
    /// </summary>
    public class SyncEntityMapper
    {
        private ExceptionHandler exceptionHandler;
        private Datamodel datamodel;
        private Form1 mainForm;
        private string username;
        private string password;

        /// <summary>
        /// The credentials are stored as given and are not checked here.
        /// </summary>
        public SyncEntityMapper(Datamodel datamodel, Form1 mainForm, string username, string password)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
            this.mainForm = mainForm;
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Gets isting of Propertyentities from given origin
        /// </summary>
        /// <param name="syncOriginType"></param>
        /// <returns></returns>
        public List<SyncEntity> getPropertyEntityList(SyncOriginType syncOriginType)
        {
            // Local: one entity per property in AllPropertiesList, with the property's kind
            // attached.
            List<SyncEntity> propertyEntieties = new List<SyncEntity>();

            try
            {
                if (syncOriginType == SyncOriginType.Local)
                {
                    PropertyEntity propertyEntity = null;

                    foreach (Property propt in datamodel.PropertyConfiguration.AllPropertiesList)
                    {
                        propertyEntity = new PropertyEntity(propt.Id, propt.Updated, propt.Fingerprint, propt.Name, syncOriginType, datamodel, username, password, propt.Kind, mainForm);
                        propertyEntieties.Add(propertyEntity);
                    }
                }
                else if (syncOriginType == SyncOriginType.Remote)
                {
                    // A new wrapper is created for each remote call.
                    SyncWebserviceWrapper syncWebserviceWrapper = new SyncWebserviceWrapper(datamodel, mainForm);

                    Result res = syncWebserviceWrapper.getPropertyEntities(username, password);

                    if (res.success)
                    {
                        // The cast relies on the web service wrapper returning a List of
                        // SyncEntity.
                        propertyEntieties = (List<SyncEntity>)res.resultobject;
                    }
                    else
                    {
                        // Thrown inside the try, so the catch below wraps it again; the final
                        // message holds the method name followed by the inner exception text.
                        throw new Exception("Getting Property Entities from Remote not successfull!");
                    }
                }

            }
            catch (Exception exp)
            {
                throw new Exception("An error occured when: getPropertyEntityList()" + exp.ToString());
            }

            return propertyEntieties;
        }

        /// <summary>
        /// Gets a List of AccountEntities from given origin, but only Accounts where user IS master
        /// </summary>
        /// <param name="syncOriginType"></param>
        /// <returns></returns>
        public List<SyncEntity> getAccountEntityList(SyncOriginType syncOriginType)
        {
            List<SyncEntity> accountEntities = new List<SyncEntity>();

            try
            {
                if (syncOriginType == SyncOriginType.Local)
                {
                    AccountEntity accountEntity = null;

                    // Only accounts the user is master of are listed; other accounts are skipped
                    // entirely.
                    foreach (Account acc in datamodel.AccountList)
                    {
                        if(acc.UserIsAccountMaster == true)
                        {
                            // Empty when SharedFrom is null, otherwise its ToString text.
                            string sharedType = "";

                            if (acc.SharedFrom != null)
                            {
                                sharedType = acc.SharedFrom.ToString();
                            }

                            accountEntity = new AccountEntity(acc.Id, acc.Updated, acc.Fingerprint, acc.Name, sharedType, syncOriginType, datamodel, username, password, mainForm);

                            accountEntities.Add(accountEntity);
                        }
                    }
                }
                else if (syncOriginType == SyncOriginType.Remote)
                {
                    SyncWebserviceWrapper syncWebserviceWrapper = new SyncWebserviceWrapper(datamodel, mainForm);

                    Result res = syncWebserviceWrapper.getAccountEntities(username, password);

                    if (res.success)
                    {
                        accountEntities = (List<SyncEntity>)res.resultobject;
                    }
                    else
                    {
                        // Unlike the balance list, a failed account fetch throws. An empty
                        // list here could otherwise be treated as if all remote accounts were
                        // gone.
                        throw new Exception("Getting Account Entities from Remote not successfull!");
                    }
                }

            }
            catch (Exception exp)
            {
                throw new Exception("An error occured when: getAccountEntityList()" + exp.ToString());
            }

            return accountEntities;
        }

        /// <summary>
        /// Gets a List of CategoryEntities from given origin of given accountId
        /// </summary>
        /// <param name="syncOriginType"></param>
        /// <param name="inAccount"></param>
        /// <returns></returns>
        public List<SyncEntity> getCategoryEntityList(SyncOriginType syncOriginType, string inAccount)
        {
            List<SyncEntity> categoryEntities = new List<SyncEntity>();

            try
            {
                if (syncOriginType == SyncOriginType.Local)
                {
                    CategoryEntity categoryEntity = null;

                    // An unknown account id gives no account, and the list stays empty without an
                    // error.
                    Account account = datamodel.getAccountFromAccountList(inAccount);

                    if (account != null)
                    {
                        // Each top-level category is followed by its whole subtree, depth first: A
                        // with children A1 (which has A1a) and A2 yields A, A1, A1a, A2.
                        foreach (Category cat in account.CategoryList)
                        {
                            categoryEntity = new CategoryEntity(cat.Id, cat.Updated, cat.Fingerprint, cat.Name, inAccount, syncOriginType, datamodel, username, password, mainForm);
                            categoryEntities.Add(categoryEntity);

                            // The helper returns List<CategoryEntity>, which AddRange accepts as
                            // IEnumerable<SyncEntity>.
                            categoryEntities.AddRange(rekGetCategoryEntitiyList(cat, syncOriginType, inAccount));
                        }
                    }

                }
                else if (syncOriginType == SyncOriginType.Remote)
                {
                    SyncWebserviceWrapper syncWebserviceWrapper = new SyncWebserviceWrapper(datamodel, mainForm);

                    Result res = syncWebserviceWrapper.getCategoryEntities(username, password, inAccount);

                    if (res.success)
                    {
                        categoryEntities = (List<SyncEntity>)res.resultobject;
                    }
                    else
                    {
                        throw new Exception("Getting Category Entities from Remote not successfull!");
                    }
                }


            }
            catch (Exception exp)
            {
                throw new Exception("An error occured when: getCategoryEntityList()" + exp.ToString());
            }

            return categoryEntities;
        }

        /// <summary>
        /// Recurses once per sub-category level, so the recursion depth equals the depth of the
        /// category tree. An error deep in the tree is wrapped again at every level on the way up.
        /// </summary>
        private List<CategoryEntity> rekGetCategoryEntitiyList(Category currentCat, SyncOriginType syncOriginType, string inAccount)
        {
            List<CategoryEntity> categoryEntities = new List<CategoryEntity>();

            try
            {

                CategoryEntity categoryEntity = null;

                foreach (Category cat in currentCat.SubCategoryList)
                {
                    categoryEntity = new CategoryEntity(cat.Id, cat.Updated, cat.Fingerprint, cat.Name, inAccount,
                        syncOriginType, datamodel, username, password, mainForm);
                    categoryEntities.Add(categoryEntity);

                    // recursion call
                    categoryEntities.AddRange(rekGetCategoryEntitiyList(cat, syncOriginType, inAccount));
                }

            }
            catch (Exception exp)
            {
                throw new Exception("An error occured when: rekGetCategoryEntitiyList()" + exp.ToString());
            }
            return categoryEntities;
        }


        /// <summary>
        /// gets determinated Entity List since last sync from given Server
        /// </summary>
        /// <param name="syncOriginType"></param>
        /// <param name="inAccount"></param>
        /// <param name="lastSync"></param>
        /// <returns></returns>
        public List<SyncEntity> getEntryEntityList(SyncOriginType syncOriginType, string inAccount, DateTime lastSync, DateTime lastUpdate)
        {
            List<SyncEntity> enryEntites = new List<SyncEntity>();

            try
            {
                if (syncOriginType == SyncOriginType.Local)
                {
                    EntryEntity entryEntity = null;

                    Account account = datamodel.getAccountFromAccountList(inAccount);

                    if (account != null)
                    {
                        // The local side filters by both lastSync and lastUpdate, while the remote
                        // request below sends only lastSync.
                        List<Entry> entries = account.loadEntriesSinceLastSync(lastSync, lastUpdate);
                        foreach (Entry entry in entries)
                        {
                            // The entry name comes from getName() rather than a property.
                            entryEntity = new EntryEntity(entry.Id, entry.Updated, entry.Fingerprint, entry.getName(), inAccount, syncOriginType, datamodel, username, password, mainForm);
                            enryEntites.Add(entryEntity);
                        }
                    }
                }
                else if(syncOriginType == SyncOriginType.Remote)
                {
                    SyncWebserviceWrapper syncWebserviceWrapper = new SyncWebserviceWrapper(datamodel, mainForm);

                    Result res = syncWebserviceWrapper.getEntryEntities(username, password, inAccount, lastSync);

                    if (res.success)
                    {
                        enryEntites = (List<SyncEntity>)res.resultobject;
                    }
                    else
                    {
                        throw new Exception("Getting Entry Entities from Remote not successfull!");
                    }
                }
                

            }
            catch (Exception exp)
            {
                throw new Exception("An error occured when: getEntryEntityList()" + exp.ToString());
            }

            return enryEntites;
        }


        /// <summary>
        /// gets a list of balance entties
        /// </summary>
        /// <param name="syncOriginType"></param>
        /// <returns></returns>
        public List<SyncEntity> getBalanceEntityList(SyncOriginType syncOriginType)
        {
            List<SyncEntity> balanceEntities = new List<SyncEntity>();

            try
            {
                if (syncOriginType == SyncOriginType.Local)
                {
                    BalanceEntity balanceEntity = null;
                    // Reused for each account; it is reassigned before every use.
                    double balance = 0;

                    foreach (Account acc in datamodel.AccountList)
                    {
                        if(acc.UserIsAccountMaster == true)
                        {
                            // The entity's date is the date of the account's last existing entry,
                            // not its Updated time.
                            DateTime date = acc.getDateTimeOfLastExistingEntry();

                            // The balance counts up to one month after that date: a last entry on
                            // 10 March gives the total until 10 April.
                            balance = acc.getTotalBalanceUntil(date.AddMonths(1));

                            // Id and name come from the account. The fingerprint is an MD5 of the
                            // name plus the amount in invariant format, so it changes whenever the
                            // balance changes and does not depend on the current culture.
                            balanceEntity = new BalanceEntity(acc.Id, date, MD5.getMD5(acc.Name + AmountLocalisation.convertDoubleToInvariantAmount(balance)), acc.Name, syncOriginType, datamodel,
                                                            username, password, mainForm);

                            balanceEntities.Add(balanceEntity);
                        }

                    }

                }
                else if(syncOriginType == SyncOriginType.Remote)
                {
                    SyncWebserviceWrapper syncWebserviceWrapper = new SyncWebserviceWrapper(datamodel, mainForm);

                    Result res = syncWebserviceWrapper.getBalanceEntities(username, password);

                    // When the remote call fails, no exception is thrown and the empty list is
                    // returned.
                    if (res.success)
                    {
                        balanceEntities = (List<SyncEntity>)res.resultobject;
                    }
                }

            }
            catch (Exception exp)
            {
                throw new Exception("An error occured when: getBalanceEntityList()" + exp.ToString());
            }

            return balanceEntities;
        }


        /// <summary>
        /// gets a list of all settings entries, which were changed since the last time and where not pushed already
        /// </summary>
        /// <param name="syncOriginType">local || remte</param>
        /// <param name="lastSync">datetime of last sync</param>
        /// <returns>changed settings since last sync</returns>
        public List<SyncEntity> getSettingsEntityList(SyncOriginType syncOriginType, DateTime lastSync)
        {
            List<SyncEntity> settingsEntities = new List<SyncEntity>();

            try
            {
                if (syncOriginType == SyncOriginType.Local)
                {
                    SettingsEntity settingsEntity = null;

                    // get parameter array
                    System.Collections.ArrayList[] settings = datamodel.Parameter.getIndividualParameters(true);

                    // go through the parameters
                    for (int i = 0; i < settings[0].Count; i++)
                    {
                        // get name
                        string paramName = datamodel.Parameter.getParameterNameFromIndividuelParamList(settings, i);

                        // get value
                        string paramValue = datamodel.Parameter.getParameterValueAsStringFromIndividuelParamList(settings, i);

                        // get updated datetime
                        DateTime lastChanged = datamodel.Parameter.getParameterDataFromIndividuelParamList(settings, i);

                        // Id and name are both the parameter name; the fingerprint is an MD5 of
                        // the name plus its value as a string, so a changed value gives a new
                        // fingerprint.
                        settingsEntity = new SettingsEntity(paramName, lastChanged, MD5.getMD5( paramName + paramValue), paramName, syncOriginType, datamodel,
                                                             username, password, mainForm);

                        // should only the new entries be added?
                        if (lastChanged > lastSync)
                        {
                            // An entity is built for every parameter, but only those changed
                            // strictly after lastSync are added; a timestamp equal to lastSync is
                            // left out.
                            settingsEntities.Add(settingsEntity);
                        }
                    }
                }
                else if (syncOriginType == SyncOriginType.Remote)
                {
                    SyncWebserviceWrapper syncWebserviceWrapper = new SyncWebserviceWrapper(datamodel, mainForm);

                    // The server applies the lastSync filter itself for the remote list.
                    Result res = syncWebserviceWrapper.getSettingsEntities(username, password, lastSync);

                    if (res.success)
                    {
                        settingsEntities = (List<SyncEntity>)res.resultobject;
                    }
                    else
                    {
                        throw new Exception("Getting Settings Entities from Remote not successfull!");
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception("An error occured when: getBalanceEntityList()" + exp.ToString());
            }

            return settingsEntities;

        }

    }
}
