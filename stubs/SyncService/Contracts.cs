// Stand-in for the MyMicroBalance synchronisation web service: the server side of its wire
// contracts. The client side is MyMicroBalance/src/MmbmSyncService/*.cs (the proxy and its
// transfer objects) and Function/Synchronize/ReferencePairs/*.cs (the V2 contract); this file
// declares the server's own copies. Data contract names and namespaces come from the CLR
// namespaces below, as on the client: the transfer objects in MyMicroBalance.MmbmSyncService, the
// enums and Value in MyMicroBalance.Datamodel (as the proxy's enums name it), SyncOriginType in
// MyMicroBalance.Function.Synchronize, the V2 types in ...ReferencePairs. Members the server does
// not read are left out and kept untouched through IExtensibleDataObject.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Synchronize;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.MmbmSyncService
{
    [ServiceContract(Name = "IMyMicroBalanceSynchronize", Namespace = "http://tempuri.org/")]
    public interface IMyMicroBalanceSynchronize
    {
        [OperationContract] MonthlyBalanceDiagnosticsResult GetMonthlyBalanceDiagnostics(string email, string password, string accountId, int fromMonth, int fromYear, int toMonth, int toYear);
        [OperationContract] EntryDiagnosticsResult GetEntryDiagnostics(string email, string password, string accountId, DateTime dateFrom, DateTime dateTo, int pageSize, string continuationToken);
        [OperationContract] EntryDiagnosticDetailsResult GetEntryDiagnosticDetails(string email, string password, string accountId, string[] entryIds);
        [OperationContract] Result CheckUser(string email, string password, string license, int version);
        [OperationContract] Result LastUpdate(string email, string password);
        [OperationContract] Result SetSyncDateTime(string email, string password, DateTime lastsync);
        [OperationContract] Result SendTestkey(string email, string lang);
        [OperationContract] SyncEntity[] GetPropertyEntities(string email, string password);
        [OperationContract] SyncEntity[] GetAccountEntities(string email, string password);
        [OperationContract] SyncEntity[] GetBalanceEntities(string email, string password);
        [OperationContract] SyncEntity[] GetSettingsEntities(string email, string password, DateTime lastsync);
        [OperationContract] SyncEntity[] GetCategoryEntities(string email, string password, string accountid);
        [OperationContract] SyncEntity[] GetEntryEntities(string email, string password, string accountid, DateTime lastsync);
        [OperationContract] Result PushProperty(string email, string password, Property p);
        [OperationContract] Property PullProperty(string email, string password, string propertyid);
        [OperationContract] Result PushAccount(string email, string password, Account a, bool precalcallmonthlybalances);
        [OperationContract] Account PullAccount(string email, string password, string accountid);
        [OperationContract] Result RecalculateAccountBalances(string email, string password, string accountid);
        [OperationContract] Result RecalculateBalancesInAccountByDateRange(string email, string password, DateTime startdatetime, DateTime enddatetime, string accountid);
        [OperationContract] Result PushCategory(string email, string password, Category c, string inaccountid);
        [OperationContract] Category PullCategory(string email, string password, string categoryid, string inaccountid);
        [OperationContract] Result PushSetting(string email, string password, Setting s);
        [OperationContract] Setting PullSetting(string email, string password, string settingname);
        [OperationContract] Result PushEntry(string email, string password, Entry e, string inaccountid, bool precalcmonthlybalance);
        [OperationContract] Entry PullEntry(string email, string password, string entryid, string inaccountid);
        [OperationContract] Result LogSyncError(string email, string password, string error, string msg);
        [OperationContract] Result LogSyncSuccess(string email, string password);
        [OperationContract] DeletedObject[] GetDeletedObjects(string email, string password, DateTime sinceUTCtime);
        [OperationContract] Result ProcessDeletedObjects(string email, string password, DeletedObject[] deletedObjects);
        [OperationContract] Result CallAiAgent(string secToken, string licenseKey, string userLang, string aiChatDialogJson, string agentTypeString, string gdprConstentVersion, DateTime gdprConsentTime);
    }

    [DataContract] public class Result { [DataMember] public string msg = ""; [DataMember] public object resultobject; [DataMember] public bool success; }

    [DataContract]
    public class SyncDiagnosticResult { [DataMember] public string AccountId, ErrorCode; [DataMember] public DateTime ReadAtUtc; [DataMember] public bool Success; }
    [DataContract] public class MonthlyBalanceDiagnosticsResult : SyncDiagnosticResult { [DataMember] public string FromDate, ToDate; [DataMember] public SyncMonthlyBalanceData[] Items; }
    [DataContract] public class EntryDiagnosticsResult : SyncDiagnosticResult { [DataMember] public string FromDate, NextCursor, ToDate; [DataMember] public bool HasMore; [DataMember] public SyncEntryOccurrenceData[] Items; }
    [DataContract] public class EntryDiagnosticDetailsResult : SyncDiagnosticResult { [DataMember] public SyncDiagnosticItemError[] ItemErrors; [DataMember] public SyncEntryDetailData[] Items; [DataMember] public string[] RemainingEntryIds, UnavailableEntryIds; }
    [DataContract] public class SyncMonthlyBalanceData { [DataMember] public double ClosingBalance, OpeningBalance, TotalExpenditures, TotalIncome; [DataMember] public int Month, NumberOfExpenditureEntries, NumberOfIncomeEntries, Year; }
    [DataContract]
    public class SyncEntryData { [DataMember] public string AccountId, CategoryId, EntryId, EntryType, Kind, Name, TransferAccountId, TransferEntryId; [DataMember] public double Amount; }
    [DataContract] public class SyncEntryOccurrenceData : SyncEntryData { [DataMember] public string OccurrenceDate; [DataMember] public int OccurrenceIndex; }
    [DataContract] public class SyncEntryDetailData : SyncEntryData { [DataMember] public string Date, DateRangeKind, EndDate, Interval, StartDate; [DataMember] public string[] IndividualDates; [DataMember] public SyncEntryValueData[] Values; }
    [DataContract] public class SyncEntryValueData { [DataMember] public string PropertyId, Value, ValueType; }
    [DataContract] public class SyncDiagnosticItemError { [DataMember] public string EntryId, ErrorCode; }

    [DataContract, KnownType(typeof(PropertyEntity)), KnownType(typeof(AccountEntity)), KnownType(typeof(CategoryEntity)), KnownType(typeof(EntryEntity)), KnownType(typeof(BalanceEntity)), KnownType(typeof(SettingsEntity))]
    public class SyncEntity
    {
        [DataMember] public DateTime Date; [DataMember] public string Fingerprint, Id, Name; [DataMember] public SyncOriginType SyncOriginType = SyncOriginType.Remote;
    }
    [DataContract] public class PropertyEntity : SyncEntity { [DataMember] public PropertyKind propertyKind; }
    [DataContract] public class AccountEntity : SyncEntity { [DataMember] public string AccountUserName; }
    [DataContract] public class CategoryEntity : SyncEntity { [DataMember] public string InAccountId; }
    [DataContract] public class EntryEntity : SyncEntity { [DataMember] public string InAccountId; }
    [DataContract] public class BalanceEntity : SyncEntity { }
    [DataContract] public class SettingsEntity : SyncEntity { }

    [DataContract, KnownType(typeof(SimpleProperty)), KnownType(typeof(AmountProperty)), KnownType(typeof(MathProperty))]
    public class Property : IExtensibleDataObject
    {
        [DataMember] public string Fingerprint, Id; [DataMember] public PropertyKind Kind; [DataMember] public string Name; [DataMember] public DateTime Updated;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract] public class SimpleProperty : Property { [DataMember] public SimplePropertyKind SimplePropertyKind; }
    [DataContract] public class AmountProperty : Property { }
    [DataContract] public class MathProperty : Property { }

    [DataContract] public class Setting : IExtensibleDataObject { [DataMember] public string Name, Value; [DataMember] public DateTime Updated; public ExtensionDataObject ExtensionData { get; set; } }
    [DataContract] public class Account : IExtensibleDataObject { [DataMember] public string Fingerprint, Id, Name; [DataMember] public DateTime Updated; public ExtensionDataObject ExtensionData { get; set; } }
    [DataContract] public class Category : IExtensibleDataObject { [DataMember] public string Fingerprint, Id, Name; [DataMember] public DateTime Updated; public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract, KnownType(typeof(SingleEntry)), KnownType(typeof(RegularEntry))]
    public class Entry : IExtensibleDataObject
    {
        [DataMember] public string AccountId; [DataMember] public DateTime CreationDate; [DataMember] public string Fingerprint, Id;
        [DataMember] public EntryKind Kind; [DataMember] public string Latitude, Longitude, TransferAccountId, TransferEntryId;
        [DataMember] public DateTime Updated; [DataMember] public List<Value> ValueList;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract] public class SingleEntry : Entry { [DataMember] public DateTime Date; }
    /// <summary>The date range travels flat, in the entry itself.</summary>
    [DataContract]
    public class RegularEntry : Entry
    {
        [DataMember] public List<DateTime> DateList; [DataMember] public DateRangeKind DateRangeKind; [DataMember] public DateTime EndDate, StartDate; [DataMember] public Interval Interval;
    }
    [DataContract] public class DeletedObject { [DataMember] public DatamodelObjectType DatamodelObjectType; [DataMember] public DateTime DeletedAt; [DataMember] public string Id, InAccountId; }
}

namespace MyMicroBalance.Datamodel
{
    public enum PropertyKind { DefaultProperty, IndividualProperty }
    public enum SimplePropertyKind { String, Integer, Category, DateTime, Interval, Reference }
    public enum EntryKind { Income, Expenditure, Transfer }
    public enum DateRangeKind { NotSpecified, SimpleInterval, UnregularList, OpenEnd }
    /// <summary>The proxy's order; the model's extra `never` comes last and means no repetition.</summary>
    public enum Interval { none, unregular, everyDay, everyWeek, every2ndWeek, every3rdWeek, every4thWeek, everyMonth, every2ndMonth, every3rdMonth, every4thMonth, every5thMonth, every6thMonth, everyYear, never }
    public enum DatamodelObjectType { Property, Category, Account, SingleEntry, RegularEntry }

    [DataContract] public class Value : IExtensibleDataObject { [DataMember] public string PropertyId; [DataMember] public object ValueObject; public ExtensionDataObject ExtensionData { get; set; } }
}

namespace MyMicroBalance.Function.Synchronize
{
    public enum SyncOriginType { Datamodel, Remote }
}

namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    [ServiceContract(Namespace = "urn:mymicrobalance:sync:reference-pairs:v2")]
    public interface IReferencePairSyncServiceV2
    {
        [OperationContract] ReferenceEntryResult ReadReferenceEntryV2(string email, string password, string accountId, string entryId);
        [OperationContract] ReferencePairPage ListReferencePairsV2(string email, string password, string afterEntryId);
        [OperationContract] ReferenceModeResult GetReferenceModeV2(string email, string password);
        [OperationContract] ReferenceModeResult ResolveReferenceModeV2(string email, string password, ReferenceModeRequest request);
        [OperationContract] ReferencePairResult ReadReferencePairV2(string email, string password, ReferencePairKey key);
        [OperationContract] ReferencePairResult SyncReferencedEntryPairV2(string email, string password, ReferencePairRequest request);
    }

    public enum ReferencePairStatus { Success, AlreadyApplied, Conflict, InvalidPair, NotAuthorized, WriteFailed }
    [DataContract] public sealed class ReferenceModeState { [DataMember] public bool Transfer; [DataMember] public DateTime Updated; }
    [DataContract] public sealed class ReferencePairKey { [DataMember] public string FirstAccountId, FirstEntryId, SecondAccountId, SecondEntryId; }
    [DataContract]
    public sealed class ReferencePairState
    {
        [DataMember] public ReferencePairEntryData First, Second; [DataMember] public string FirstStamp, SecondStamp;
        [DataMember] public bool FirstDeleted, SecondDeleted; [DataMember] public ReferenceModeState Mode;
    }
    [DataContract]
    public sealed class ReferencePairRequest
    {
        [DataMember] public ReferencePairKey Key; [DataMember] public ReferencePairEntryData First, Second;
        [DataMember] public string ExpectedFirstStamp, ExpectedSecondStamp; [DataMember] public ReferenceModeState ExpectedMode; [DataMember] public bool AllowCreate;
    }
    [DataContract] public sealed class ReferencePairResult { [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed; [DataMember] public ReferencePairState State; [DataMember] public string Reason; [DataMember(EmitDefaultValue = false)] public string ErrorCode; }
    [DataContract] public sealed class ReferenceModeRequest { [DataMember] public ReferenceModeState Expected; [DataMember] public bool Transfer; }
    [DataContract] public sealed class ReferenceModeResult { [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed; [DataMember] public ReferenceModeState State; }
    [DataContract] public sealed class ReferenceEntryResult { [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed; [DataMember] public ReferencePairEntryData Entry; [DataMember(EmitDefaultValue = false)] public string ErrorCode; }
    [DataContract] public sealed class ReferencePairPage { [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed; [DataMember] public List<ReferencePairKey> Keys; [DataMember] public string NextCursor; }
    [DataContract]
    public sealed class ReferencePairEntryData
    {
        [DataMember] public string Id, AccountId, TransferAccountId, TransferEntryId, Fingerprint, Longitude, Latitude;
        [DataMember] public EntryKind Kind; [DataMember] public DateTime CreationDate, Updated; [DataMember] public List<Value> ValueList;
        [DataMember] public bool Regular; [DataMember] public DateTime Date, StartDate, EndDate; [DataMember] public DateRangeKind RangeKind;
        [DataMember] public Interval Interval; [DataMember] public List<DateTime> Dates;
    }
}
