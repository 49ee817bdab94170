/*
 * Base for one record (property, account, category, entry or balance) as held either in the local
 * datamodel or on the remote side. sync chooses push or pull from the entity's origin. match
 * compares id, date and fingerprint to pick the state that EntitySynchronizer sorts entities by.
 * Each instance builds its own webservice wrapper from the datamodel and form.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// The KnownType entries let the data contract serializer handle the listed subclasses wherever
    /// the base type is declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PropertyEntity))]
    [KnownType(typeof(AccountEntity))]
    [KnownType(typeof(CategoryEntity))]
    [KnownType(typeof(EntryEntity))]
    [KnownType(typeof(BalanceEntity))]
    public abstract class SyncEntity
    {
        protected string id;
        protected DateTime date;
        /// <summary>
        /// match compares this value to detect changed content under the same id, or the same
        /// content under different ids.
        /// </summary>
        protected string fingerprint;
        protected string name;
        protected SyncOriginType syncOriginType;

        protected ExceptionHandler exceptionHandler;

        protected Datamodel.Datamodel datamodel;
        protected UserInterface.Main.Form1 MainForm;

        protected SyncWebserviceWrapper syncWebserviceWrapper;

        protected String username;
        protected String password;

        public SyncEntity(String id, DateTime date, String fingerprint, String name, SyncOriginType syncOriginType, Datamodel.Datamodel datamodel, String username, String password, UserInterface.Main.Form1 mainForm)
        {
            this.id = id;
            this.date = date;
            this.fingerprint = fingerprint;
            this.name = name;
            this.syncOriginType = syncOriginType;
            this.datamodel = datamodel;
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.syncWebserviceWrapper = new SyncWebserviceWrapper(this.datamodel, mainForm);
            this.username = username;
            this.password = password;
            this.MainForm = mainForm;
        }

        /// <summary>
        /// Datamodel entities push and Remote entities pull; any other origin returns false.
        /// Exceptions are logged and give false.
        /// </summary>
        public bool sync(SyncInformation syncInformation)
        {
            bool ret = false;
            try
            {
                if (this.syncOriginType == SyncOriginType.Datamodel)
                {
                    Console.WriteLine("Push Data to Server");
                    ret = this.push(syncInformation);
                }
                else if (this.syncOriginType == SyncOriginType.Remote)
                {
                    Console.WriteLine("Pull Data from Server");
                    ret = this.pull(syncInformation);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("En error occured when sync(): " + ex.ToString());
            }
            return ret;
        }

        protected abstract bool push(SyncInformation syncInformation);

        protected abstract bool pull(SyncInformation syncInformation);

        [DataMember]
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [DataMember]
        public DateTime Date
        {
            get { return this.date; }
            set { this.date = value; }
        }

        [DataMember]
        public string Fingerprint
        {
            get { return this.fingerprint; }
            set { this.fingerprint = value; }
        }

        [DataMember]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [DataMember]
        public SyncOriginType SyncOriginType
        {
            get { return this.syncOriginType; }
            set { this.syncOriginType = value; }
        }

        /// <summary>
        /// Called on the local entity of a must-match pair, with its remote partner as the
        /// argument.
        /// </summary>
        public abstract bool harmonize(SyncEntity remoteEntity);

        /// <summary>
        /// Same id: equal date and fingerprint give Synchrone; equal date with a different
        /// fingerprint, or a later local date, give SyncLocaleToServer; a later remote date gives
        /// SyncServerToLocale. Different id with equal fingerprint gives MustMatch. String
        /// comparisons are case-sensitive.
        /// </summary>
        public virtual SyncEntityState match(SyncEntity syncEntity)
        {
            SyncEntityState ret = SyncEntityState.None;
            try
            {
                if (this.id.Equals(syncEntity.Id))
                {
                    if (this.date.Equals(syncEntity.Date) && this.fingerprint.Equals(syncEntity.Fingerprint))
                    {
                        ret = SyncEntityState.Synchrone;
                    }
                    else if (this.date.Equals(syncEntity.Date) && !this.fingerprint.Equals(syncEntity.Fingerprint))
                    {
                        ret = SyncEntityState.SyncLocaleToServer;
                    }
                    else if (this.date > syncEntity.Date)
                    {
                        ret = SyncEntityState.SyncLocaleToServer;
                    }
                    else
                    {
                        ret = SyncEntityState.SyncServerToLocale;
                    }
                }
                else if (this.fingerprint.Equals(syncEntity.Fingerprint))
                {
                    ret = SyncEntityState.MustMatch;
                }
                else
                {
                    ret = SyncEntityState.None;
                }
            }
            catch (Exception ex)
            {
                // A null id or fingerprint on this entity throws here, which logs the exception
                // and returns None.
                ret = SyncEntityState.None;
                this.exceptionHandler.logException("An error occured when match(): " + ex.ToString());
            }

            return ret;
        }
    }
}
