/*
 * Synchronizes one named application setting between the local parameter store and the web
 * service. Push reads the setting by name and sends it. Pull fetches it by name and writes it
 * back, going through an ArrayList conversion for settings that are structured that way. Both
 * directions log exceptions and then return false, and they print their outcome to the console.
 */
using System;
using System.Runtime.Serialization;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Log;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.UserInterface.Synchronize;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Xml.XPath;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace MyMicroBalance.Function.Synchronize
{
    // Setting
    [DataContract]
	public class SettingsEntity : SyncEntity
	{
		// constructor
        public SettingsEntity(string id, DateTime date, string fingerprint, string name, SyncOriginType syncOriginType, Datamodel.Datamodel datamodel, string username, string password, UserInterface.Main.Form1 mainForm) :
            base(id, date, fingerprint, name, syncOriginType, datamodel, username, password, mainForm)
		{
		}

        protected override bool push(SyncInformation syncInformation)
        {
            bool result = false;

            // push setting
            try
            {
                // The name comes from the base entity and selects which parameter setting is sent.
                Setting setting = datamodel.Parameter.getParameterSettingByName(name);
                // The result is whatever the wrapper reports, and false stays when an exception
                // occurs.
                result = syncWebserviceWrapper.pushSetting(username, password, setting);
                System.Console.WriteLine("Settings pushed: " + result.ToString());
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when push(): " + e.ToString());
            }

            return result;
        }

        protected override bool pull(SyncInformation syncInformation)
        {
            bool result = false;

            // pull setting
            try
            {
                // The write below uses the name carried by the pulled setting, not this entity's
                // name.
                Setting setting = syncWebserviceWrapper.pullSetting(username, password, name);
                // Setting structured as an actual ArrayList (currently the
                // accounts and persons lists) must be written via
                // setParameter(name, ArrayList) so the Property's dataType
                // is preserved -- otherwise deserializeArrayList at the
                // consumer site crashes with InvalidCastException. See
                // Parameter.structuredAsArrayList.
                if (datamodel.Parameter.structuredAsArrayList(setting.Name))
                {
                    // The setting's Updated time is passed along, and the result is setParameter's
                    // return value.
                    result = datamodel.Parameter.setParameter(setting.Name, datamodel.Parameter.deSerializeArrayList(setting.Value), setting.Updated);
                }
                else
                {
                    // Plain settings are stored with their value as received.
                    result = datamodel.Parameter.setParameter(setting.Name, setting.Value, setting.Updated);
                }
                System.Console.WriteLine("Settings pulled: " + result.ToString());
            }
            catch (Exception e)
            {
                // Any failure, including a null pulled setting, is logged here and leaves result
                // false.
                this.exceptionHandler.logException("An error occured when pull(): " + e.ToString());
            }

            return result;
        }

        // public methods



        // harmonize with both out of sync guids
        public override bool harmonize(SyncEntity remoteEntity)
		{
			bool success = false;
            try
            {
                if (success)
                {
                    this.id = remoteEntity.Id;
                }
                System.Console.WriteLine("Harmonized: " + success.ToString());
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when harmonize(): " + e.ToString());
            }

			return success;
		}


	}
}
