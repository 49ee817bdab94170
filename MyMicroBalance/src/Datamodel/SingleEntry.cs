/*
 * SingleEntry is an Entry that carries one calendar date. A new entry takes the current time as
 * its date. A loaded entry's date is repaired when its year is before 1900. The Date setter and
 * every copy keep only the day and drop the time of day. The copy methods build a new SingleEntry
 * through the full constructor: deepCopy duplicates the entry in place, while the transfer
 * overloads retarget it to another account and may flip its kind. Every operation catches its own
 * exceptions, logs them through exceptionHandler, and returns null or an empty string instead of
 * throwing.
 */
using MyMicroBalance.Datamodel;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel 
{
    [DataContract()]
    public class SingleEntry : Entry
    {
        private DateTime date;

        public SingleEntry(List<Value> valueList, EntryKind kind, Datamodel datamodel)
            : base(valueList, kind, datamodel)
        {
            // The field is set directly, bypassing the Date setter, so a new entry keeps the time
            // of day until Date is assigned.
            this.date = DateTime.Now;
        }

        public SingleEntry(string accountId, List<Value> valueList, EntryKind kind, string id,  DateTime creationDate, DateTime updated, DateTime date,
            string transferAccountId, string transferEntryId, string longitude, string latitude, Datamodel datamodel) 
            : base(accountId, valueList, kind, id, creationDate, updated, transferAccountId, transferEntryId, longitude, latitude, datamodel)
        {
            // Years before 1900 are replaced by the year of the updated timestamp, keeping month,
            // day and time. For example, date 1896-02-29 with updated in 2023 gives 2023-02-28,
            // because DaysInMonth(2023, 2) is 28 and the day is clamped to fit.
            if (date.Year < 1900)
            {
                int correctYear = updated.Year;
                int correctMonth = date.Month;
                int correctDay = date.Day;
                int daysInCorrectedMonth = DateTime.DaysInMonth(correctYear, correctMonth);
                if (correctDay > daysInCorrectedMonth)
                {
                    correctDay = daysInCorrectedMonth;
                }
                this.date = new DateTime(correctYear, correctMonth, correctDay, date.Hour, date.Minute, date.Second);
            }
            else
            {
                // In this path the stored value keeps its time of day, because the Date setter is
                // not used.
                this.date = date;
            }
        }

        [DataMember()]
        public DateTime Date
        {
            get { return this.date; }
            // The result keeps only year, month and day. Its Kind is Unspecified, because the
            // three-argument DateTime constructor does not carry over the incoming value's Kind.
            set
            {
                // Remove the time of day
                this.date = new DateTime(value.Year, value.Month, value.Day);
            }
        }

        /// <summary>
        /// Returns the last entry id that commonDatasource reports for this entry's account. If
        /// that lookup throws, the error is logged and null is returned.
        /// </summary>
        protected override string getLastId()
        {
            string lastEntryId = null;
            try
            {
                lastEntryId = this.commonDatasource.getLastEntryId(this.AccountId);
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when retrieving the last id: " + e.ToString());
            }
            return lastEntryId;
        }

        /// <summary>
        /// With generateNewId true, the copy gets a fresh GUID and its TransferEntryId is reset to
        /// the Guid.Empty string. TransferAccountId is kept either way. With generateNewId false,
        /// the copy keeps the same Id and transfer link as this entry.
        /// </summary>
        public override Entry deepCopy(bool generateNewId)
        {
            SingleEntry copiedEntry = null;
            try
            {
                DateTime copiedDate = new DateTime
                (
                    this.date.Year,
                    this.date.Month,
                    this.date.Day
                );

                string copiedId = generateNewId ? Guid.NewGuid().ToString() : this.Id;
                string copiedTransferAccountId = this.TransferAccountId;
                string copiedTransferEntryId = generateNewId ? Guid.Empty.ToString() : this.TransferEntryId;


                copiedEntry = new SingleEntry
                (
                    this.AccountId,
                    this.copyValueList(),
                    this.copyEntryKind(),
                    copiedId,
                    this.CreationDate,
                    this.Updated,
                    this.Date,
                    copiedTransferAccountId,
                    copiedTransferEntryId,
                    this.Longitude,
                    this.Latitude,
                    this.datamodel
                );
                // Overwrites whatever date the constructor stored, so the copy's date equals this
                // entry's day with the time of day dropped.
                copiedEntry.Date = copiedDate;
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when copying an entry: " + e.ToString());
            }
            return copiedEntry;
        }

        /// <summary>
        /// This overload gives the transferred copy a new GUID as its id.
        /// </summary>
        public override Entry deepCopyEntryTransfer(string targetAccountId, string transferAccountId, 
            string transferEntryId, EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration)
        {
            Entry copiedEntry = null;
            try
            {
                string copiedId = Guid.NewGuid().ToString();
                copiedEntry = this.processDeepCopyEntryTransfer(copiedId, targetAccountId, transferAccountId, transferEntryId, entryTransferType, targetPropertyConfiguration);
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when deepCopyEntryReference(): " + e.ToString());
            }
            return copiedEntry;
        }

        /// <summary>
        /// This overload uses the caller's targetEntryId as the copy's id.
        /// </summary>
        public override Entry deepCopyEntryTransfer(string targetEntryId, string targetAccountId, string transferAccountId, string transferEntryId, EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration)
        {
            Entry copiedEntry = null;
            try
            {
                copiedEntry = this.processDeepCopyEntryTransfer(targetEntryId, targetAccountId, transferAccountId, transferEntryId, entryTransferType, targetPropertyConfiguration);
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when deepCopyEntryReference(): " + e.ToString());
            }
            return copiedEntry;
        }

        /// <summary>
        /// Errors in this method are caught and logged here, so both public overloads receive null
        /// rather than an exception when the copy fails.
        /// </summary>
        private SingleEntry processDeepCopyEntryTransfer(string targetEntryId, string targetAccountId, string transferAccountId,
             string transferEntryId, EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration)
        {
            SingleEntry copiedEntry = null;
            try
            {
                DateTime copiedDate = new DateTime
                (
                    this.date.Year,
                    this.date.Month,
                    this.date.Day
                );

                // EntryTransferType.Copy keeps this entry's kind. Every other transfer type gives
                // the copy the opposite kind.
                EntryKind copiedEntryKind = entryTransferType.Equals(EntryTransferType.Copy) ? this.copyEntryKind() : this.getOppositeEntryKind();
                // The values are copied against the target's property configuration. CreationDate,
                // Updated and the coordinates are taken unchanged from the source entry.
                copiedEntry = new SingleEntry
                (
                    targetAccountId,
                    this.copyValueList(targetPropertyConfiguration),
                    copiedEntryKind,
                    targetEntryId,
                    this.CreationDate,
                    this.Updated,
                    this.Date,
                    transferAccountId,
                    transferEntryId,
                    this.Longitude,
                    this.Latitude,
                    this.datamodel
                );
                copiedEntry.Date = copiedDate;
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when processDeepCopyEntryTransfer(): " + e.ToString());
            }

            return copiedEntry;
        }

        /// <summary>
        /// The fingerprint is the MD5 of AccountId, Id and Kind joined as strings. Account "A", id
        /// "B" and kind K therefore hash "ABK". Changes to the date or values leave the fingerprint
        /// unchanged. On failure an empty string is returned.
        /// </summary>
        protected override string generateFingerprint()
        {
            string generatedFingerprint = "";
            try
            {
                string fingerPrintedString = this.AccountId + this.Id + this.Kind.ToString();
                generatedFingerprint = MyMicroBalance.Function.Utility.MD5.getMD5(fingerPrintedString);
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when generateFingerprint(): " + e.ToString());
            }
            return generatedFingerprint;
        }
    }
}
