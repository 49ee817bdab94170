/*
 * Copies an account's header fields from a Datamodel.Account into plain data-contract fields for
 * the sync service, and builds a new Datamodel.Account back from those fields. The parameterless
 * constructor leaves every field at its default value.
 */
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Transfer form of an account without its categories and entries, which are synchronised
    /// one by one.
    /// </summary>
    [DataContract]
    public class Account
    {
        [DataMember] public string Id;
        [DataMember] public string Name;
        [DataMember] public DateTime Updated;
        [DataMember] public string Fingerprint;
        [DataMember] public bool UserIsAccountMaster;
        [DataMember] public bool ShowBalance;
        [DataMember] public string SharedFrom;

        public Account()
        {
        }

        /// <summary>
        /// Strings and values are copied as they are, so the transfer object holds the model's
        /// current Name, Updated time and sharing flags.
        /// </summary>
        public Account(Datamodel.Account account)
        {
            Id = account.Id;
            Name = account.Name;
            Updated = account.Updated;
            Fingerprint = account.Fingerprint;
            UserIsAccountMaster = account.UserIsAccountMaster;
            ShowBalance = account.ShowBalance;
            SharedFrom = account.SharedFrom;
        }

        public Datamodel.Account generateDatamodelAccount(Datamodel.Datamodel datamodel)
        {
            // SharedFrom is set after construction because it is not a constructor argument, and
            // the received Fingerprint is not passed to the model account.
            Datamodel.Account account = new Datamodel.Account(Id, Name, Updated, UserIsAccountMaster, ShowBalance, datamodel);
            account.SharedFrom = SharedFrom;
            return account;
        }
    }
}
