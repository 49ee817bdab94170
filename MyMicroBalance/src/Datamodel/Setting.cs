/*
 * Serializable name, value and last-update time of one setting.
 */
using MyMicroBalance.Function.IO.Config;
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// classobject for a setting
    /// </summary>
    [DataContract]
    public class Setting
    {
        [DataMember]
        public String Name = "";
        [DataMember]
        public String Value = "";
        [DataMember]
        public DateTime Updated = ConstantSettings.NonSyncStandardDateTime;

        public Setting(string name, string value, DateTime updated)
        {
            Name = name;
            Value = value;
            Updated = updated;
        }
    }
}
