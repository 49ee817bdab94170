/*
 * Represents one property as a SyncEntity and adds its PropertyKind as a serialized data member.
 * push looks the property up by id in the local configuration and sends it through the web service
 * wrapper. pull fetches it by id, stores it locally, reloads the datamodel's basic data and
 * refreshes the main form's property controls. harmonize replaces the local id with the remote
 * entity's id. Each of the three logs exceptions and returns false instead of throwing.
 */
namespace MyMicroBalance.Function.Synchronize
{
    using System;
    using System.Runtime.Serialization;
    using MyMicroBalance.Datamodel;
    using MyMicroBalance.UserInterface.Main;

    /// <summary>
    /// This class represents an property object that could be transmitted from a device to a webserver
    /// </summary>
    [DataContract()]
    public class PropertyEntity : SyncEntity
    {
        /// <summary>
        /// the different propertyKind my microbalance is provding
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PropertyKind propertyKind;

        /// <summary>
        /// All other values go to the SyncEntity base; only the kind is kept here.
        /// </summary>
        public PropertyEntity(string id, DateTime date, string fingerprint, string name, SyncOriginType syncOriginType, Datamodel datamodel, string username, string password, PropertyKind propertyKind, Form1 mainForm)
            : base(id, date, fingerprint, name, syncOriginType, datamodel, username, password, mainForm)
        {
            this.propertyKind = propertyKind;
        }

        /// <summary>
        /// Pushes this entity to the remote.
        /// </summary>
        /// <returns>true if entity pushed successfull</returns>
        protected override bool push(SyncInformation syncInformation)
        {
            bool pushedSuccessfull = false;

            try
            {
                Property property = datamodel.PropertyConfiguration.getPropertyById(this.id);
                // The result is whatever pushProperty reports for this property.
                pushedSuccessfull = this.syncWebserviceWrapper.pushProperty(username, password, property);

            }
            catch (Exception exp)
            {
                this.exceptionHandler.logException("An error occured when push(): " + exp.ToString());
            }

            return pushedSuccessfull;
        }

        /// <summary>
        /// Pulls the entity from the remote
        /// </summary>
        /// <returns>true if pulled successfull</returns>
        protected override bool pull(SyncInformation syncInformation)
        {
            bool pulledSuccessfull = false;

            try
            {

                // get entitiy from remote
                Property property = this.syncWebserviceWrapper.pullProperty(username, password, id);

                // save entity local
                pulledSuccessfull = datamodel.PropertyConfiguration.addOrUpdateProperty(property, false);
                // Runs after the save, and also when addOrUpdateProperty returned false, so the
                // in-memory data is reloaded from the data source.
                datamodel.reloadBasicDataFromDatasource();

                // The UI refresh is skipped when the entity has no main form.
                if (MainForm != null)
                {
                    this.MainForm.updatePropertyControlsAfterSync();
                }

            }
            catch (Exception exp)
            {
                this.exceptionHandler.logException("An error occured when pull(): " + exp.ToString());
            }

            return pulledSuccessfull;
        }

        public override bool harmonize(SyncEntity remoteEntity)
        {
            bool harmonized = false;

            try
            {
                // For example, local id "a1" and remote id "b7" make the stored property "b7".
                harmonized = datamodel.PropertyConfiguration.replacePropertyId(this.id, remoteEntity.Id);

                if (harmonized == true)
                {
                    // The entity's own id is changed only when the stored property was renamed, so
                    // both stay in step.
                    this.id = remoteEntity.Id;
                }
            }
            catch (Exception exp)
            {
                this.exceptionHandler.logException("An error occured when harmonize(): " + exp.ToString());
            }

            return harmonized;
        }
    }
}
