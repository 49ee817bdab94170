/*
 * Copies a named setting with its value and update time into transfer form, and builds a new
 * Datamodel.Setting from it; both directions move the three fields unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class Setting
    {
        [DataMember] public string Name;
        [DataMember] public string Value;
        [DataMember] public DateTime Updated;

        public Setting()
        {
        }

        public Setting(Datamodel.Setting setting)
        {
            Name = setting.Name;
            Value = setting.Value;
            Updated = setting.Updated;
        }

        public Datamodel.Setting generateDatamodelSetting()
        {
            return new Datamodel.Setting(Name, Value, Updated);
        }
    }
}
