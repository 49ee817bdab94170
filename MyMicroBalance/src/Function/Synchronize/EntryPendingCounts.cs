/*
 * Holds one account's pending-entry counts for the local and the remote side. It has only settable
 * properties and does no counting, checking or synchronizing itself, so callers fill and read it.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.MmbmSyncService;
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
    /// <summary>
    /// Per-account pending-entry counts for the local and the remote side.
    /// </summary>
    public sealed class EntryPendingCounts
    {
        public string AccountId       { get; set; }
        public int    LocalPending    { get; set; }
        public int    RemotePending   { get; set; }
    }
}
