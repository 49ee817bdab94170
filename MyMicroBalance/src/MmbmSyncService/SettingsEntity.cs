/*
 * Sync header for the settings, holding only the common SyncEntity fields.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class SettingsEntity : SyncEntity
    {
    }
}
