/*
 * Synchronizes one category that belongs to the account named by inAccountId. push looks the
 * account and its category up locally and sends the category to the webservice. pull fetches the
 * server's category and adds or updates it in the local account, refreshing the UI only when that
 * account is the one currently shown. harmonize replaces the local category id with the server's
 * id. In every method an exception, including one from a failed lookup, is logged and turns into a
 * false result.
 */
namespace MyMicroBalance.Function.Synchronize
{
    using System;
    using MyMicroBalance.Datamodel;
    using MyMicroBalance.Function.IO.Config;
    using MyMicroBalance.Log;
    using System.Runtime.Serialization;

    [DataContract]
    public class CategoryEntity : SyncEntity
    {
        /// <summary>
        /// The id of the owning account; it is used to find the account locally, to scope the
        /// remote pull and to scope the id replacement.
        /// </summary>
        private string inAccountId;

        public CategoryEntity(string id, DateTime date, string fingerprint, string name, string inAccountId,
            SyncOriginType syncOriginType, MyMicroBalance.Datamodel.Datamodel datamodel, string username,
            string password, MyMicroBalance.UserInterface.Main.Form1 mainForm)
            : base(id, date, fingerprint, name, syncOriginType, datamodel, username, password, mainForm)
        {
            this.inAccountId = inAccountId;
        }

        /// <summary>
        /// Serialized with the entity so the owning account id travels with it.
        /// </summary>
        [DataMember]
        public string InAccountId
        {
            get { return inAccountId; }
            set { inAccountId = value; }
        }

        protected override bool push(SyncInformation syncInformation)
        {
            bool success = false;
            try
            {
                Account account = datamodel.getAccountFromAccountList(inAccountId);
                // The category is looked up inside its owning account, not across the whole
                // datamodel.
                Category category = account.getCategory(id);

                if (ConstantSettings.logging)
                {
                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Push Category: " + category.Id + " Category Name: " + category.Name + "Account Name: " + account.Name);
                }

                success = syncWebserviceWrapper.pushCategory(username, password, category);


                Console.WriteLine("Category pushed: " + success.ToString());
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when push(): " + ex.ToString());
            }

            return success;
        }

        protected override bool pull(SyncInformation syncInformation)
        {
            bool success = false;
            try
            {
                Account account = datamodel.getAccountFromAccountList(inAccountId);
                Category category = syncWebserviceWrapper.pullCategory(username, password, id, inAccountId);

                if (ConstantSettings.logging)
                {
                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Pull Category: " + category.Id + " Category Name: " + category.Name + "Account Name: " + account.Name);
                }

                // success becomes true only when the account accepted the pulled category.
                if (account.addOrUpdateCategory(category, false))
                {
                    success = true;
                    // The data is reloaded and the categories redrawn only when a main form exists
                    // and the pulled category's account is the current account. Categories of
                    // other accounts are stored without a UI refresh.
                    if (this.MainForm != null && datamodel.CurrentAccount != null && datamodel.CurrentAccount.Id.Equals(account.Id))
                    {
                        datamodel.reloadBasicDataFromDatasource();
                        this.MainForm.refreshAllCategories();
                    }
                }
                
                Console.WriteLine("Category pulled: " + success.ToString());
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when pull(): " + ex.ToString());
            }

            return success;
        }

        public override bool harmonize(SyncEntity remoteEntity)
        {
            bool success = false;
            try
            {
                if (ConstantSettings.logging)
                {
                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "Harmonize Category: " + Id + " Remote Category ID: " + remoteEntity.Id + "Account ID: " + inAccountId);
                }

                // Passes the owning account id along with the old and new ids. The entity's id
                // changes only when the datamodel reports success.
                success = datamodel.replaceCategoryId(id, remoteEntity.Id, inAccountId);
                if (success)
                {
                    id = remoteEntity.Id;
                }

                Console.WriteLine("Category harmonized: " + success.ToString());
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when harmonize(): " + ex.ToString());
            }

            return success;
        }
    }
}
