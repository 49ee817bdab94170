namespace MyMicroBalance.MmbmSyncService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PropertyKind", Namespace="http://schemas.datacontract.org/2004/07/MyMicroBalance.Datamodel")]
    public enum PropertyKind : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultProperty = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IndividualProperty = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SimplePropertyKind", Namespace="http://schemas.datacontract.org/2004/07/MyMicroBalance.Datamodel")]
    public enum SimplePropertyKind : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Integer = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Category = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTime = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Interval = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reference = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Interval", Namespace="http://schemas.datacontract.org/2004/07/MyMicroBalance.Datamodel")]
    public enum Interval : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        none = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        unregular = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        everyDay = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        everyWeek = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every2ndWeek = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every3rdWeek = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every4thWeek = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        everyMonth = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every2ndMonth = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every3rdMonth = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every4thMonth = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every5thMonth = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        every6thMonth = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        everyYear = 13,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MathPropertyKind", Namespace="http://schemas.datacontract.org/2004/07/MyMicroBalance.Datamodel")]
    public enum MathPropertyKind : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SimpleCalculation = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PercentCalculation = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DoublePropertyCalculation = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SyncOriginType", Namespace="http://schemas.datacontract.org/2004/07/MyMicroBalance.Function.Synchronize")]
    public enum SyncOriginType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Datamodel = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Remote = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MmbmSyncService.IMyMicroBalanceSynchronize")]
    public interface IMyMicroBalanceSynchronize {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetMonthlyBalanceDiagnostics", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetMonthlyBalanceDiagnosticsResponse")]
        MonthlyBalanceDiagnosticsResult GetMonthlyBalanceDiagnostics(string email, string password, string accountId, int fromMonth, int fromYear, int toMonth, int toYear);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetMonthlyBalanceDiagnostics", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetMonthlyBalanceDiagnosticsResponse")]
        System.Threading.Tasks.Task<MonthlyBalanceDiagnosticsResult> GetMonthlyBalanceDiagnosticsAsync(string email, string password, string accountId, int fromMonth, int fromYear, int toMonth, int toYear);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnostics", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnosticsResponse")]
        EntryDiagnosticsResult GetEntryDiagnostics(string email, string password, string accountId, System.DateTime dateFrom, System.DateTime dateTo, int pageSize, string continuationToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnostics", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnosticsResponse")]
        System.Threading.Tasks.Task<EntryDiagnosticsResult> GetEntryDiagnosticsAsync(string email, string password, string accountId, System.DateTime dateFrom, System.DateTime dateTo, int pageSize, string continuationToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnosticDetails", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnosticDetailsResponse")]
        EntryDiagnosticDetailsResult GetEntryDiagnosticDetails(string email, string password, string accountId, string[] entryIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnosticDetails", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryDiagnosticDetailsResponse")]
        System.Threading.Tasks.Task<EntryDiagnosticDetailsResult> GetEntryDiagnosticDetailsAsync(string email, string password, string accountId, string[] entryIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/CheckUser", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/CheckUserResponse")]
        Result CheckUser(string email, string password, string license, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/CheckUser", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/CheckUserResponse")]
        System.Threading.Tasks.Task<Result> CheckUserAsync(string email, string password, string license, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/LastUpdate", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/LastUpdateResponse")]
        Result LastUpdate(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/LastUpdate", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/LastUpdateResponse")]
        System.Threading.Tasks.Task<Result> LastUpdateAsync(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/SetSyncDateTime", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/SetSyncDateTimeResponse")]
        Result SetSyncDateTime(string email, string password, System.DateTime lastsync);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/SetSyncDateTime", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/SetSyncDateTimeResponse")]
        System.Threading.Tasks.Task<Result> SetSyncDateTimeAsync(string email, string password, System.DateTime lastsync);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/SendTestkey", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/SendTestkeyResponse")]
        Result SendTestkey(string email, string lang);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/SendTestkey", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/SendTestkeyResponse")]
        System.Threading.Tasks.Task<Result> SendTestkeyAsync(string email, string lang);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetPropertyEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetPropertyEntitiesResponse")]
        SyncEntity[] GetPropertyEntities(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetPropertyEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetPropertyEntitiesResponse")]
        System.Threading.Tasks.Task<SyncEntity[]> GetPropertyEntitiesAsync(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetAccountEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetAccountEntitiesResponse")]
        SyncEntity[] GetAccountEntities(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetAccountEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetAccountEntitiesResponse")]
        System.Threading.Tasks.Task<SyncEntity[]> GetAccountEntitiesAsync(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetBalanceEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetBalanceEntitiesResponse")]
        SyncEntity[] GetBalanceEntities(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetBalanceEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetBalanceEntitiesResponse")]
        System.Threading.Tasks.Task<SyncEntity[]> GetBalanceEntitiesAsync(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetSettingsEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetSettingsEntitiesResponse")]
        SyncEntity[] GetSettingsEntities(string email, string password, System.DateTime lastsync);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetSettingsEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetSettingsEntitiesResponse")]
        System.Threading.Tasks.Task<SyncEntity[]> GetSettingsEntitiesAsync(string email, string password, System.DateTime lastsync);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetCategoryEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetCategoryEntitiesResponse")]
        SyncEntity[] GetCategoryEntities(string email, string password, string accountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetCategoryEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetCategoryEntitiesResponse")]
        System.Threading.Tasks.Task<SyncEntity[]> GetCategoryEntitiesAsync(string email, string password, string accountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryEntitiesResponse")]
        SyncEntity[] GetEntryEntities(string email, string password, string accountid, System.DateTime lastsync);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryEntities", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetEntryEntitiesResponse")]
        System.Threading.Tasks.Task<SyncEntity[]> GetEntryEntitiesAsync(string email, string password, string accountid, System.DateTime lastsync);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushProperty", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushPropertyResponse")]
        Result PushProperty(string email, string password, Property p);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushProperty", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushPropertyResponse")]
        System.Threading.Tasks.Task<Result> PushPropertyAsync(string email, string password, Property p);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullProperty", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullPropertyResponse")]
        Property PullProperty(string email, string password, string propertyid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullProperty", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullPropertyResponse")]
        System.Threading.Tasks.Task<Property> PullPropertyAsync(string email, string password, string propertyid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushAccount", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushAccountResponse")]
        Result PushAccount(string email, string password, Account a, bool precalcallmonthlybalances);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushAccount", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushAccountResponse")]
        System.Threading.Tasks.Task<Result> PushAccountAsync(string email, string password, Account a, bool precalcallmonthlybalances);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullAccount", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullAccountResponse")]
        Account PullAccount(string email, string password, string accountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/RecalculateAccountBalances", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/RecalculateAccountBalancesResponse")]
        Result RecalculateAccountBalances(string email, string password, string accountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullAccount", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullAccountResponse")]
        System.Threading.Tasks.Task<Account> PullAccountAsync(string email, string password, string accountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/RecalculateBalancesInAccountByDateRange", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/RecalculateBalancesInAccountByDateRangeRe" +
            "sponse")]
        Result RecalculateBalancesInAccountByDateRange(string email, string password, System.DateTime startdatetime, System.DateTime enddatetime, string accountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/RecalculateBalancesInAccountByDateRange", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/RecalculateBalancesInAccountByDateRangeRe" +
            "sponse")]
        System.Threading.Tasks.Task<Result> RecalculateBalancesInAccountByDateRangeAsync(string email, string password, System.DateTime startdatetime, System.DateTime enddatetime, string accountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushCategory", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushCategoryResponse")]
        Result PushCategory(string email, string password, Category c, string inaccountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushCategory", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushCategoryResponse")]
        System.Threading.Tasks.Task<Result> PushCategoryAsync(string email, string password, Category c, string inaccountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullCategory", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullCategoryResponse")]
        Category PullCategory(string email, string password, string categoryid, string inaccountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullCategory", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullCategoryResponse")]
        System.Threading.Tasks.Task<Category> PullCategoryAsync(string email, string password, string categoryid, string inaccountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushSetting", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushSettingResponse")]
        Result PushSetting(string email, string password, Setting s);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushSetting", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushSettingResponse")]
        System.Threading.Tasks.Task<Result> PushSettingAsync(string email, string password, Setting s);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullSetting", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullSettingResponse")]
        Setting PullSetting(string email, string password, string settingname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullSetting", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullSettingResponse")]
        System.Threading.Tasks.Task<Setting> PullSettingAsync(string email, string password, string settingname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushEntry", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushEntryResponse")]
        Result PushEntry(string email, string password, Entry e, string inaccountid, bool precalcmonthlybalance);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PushEntry", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PushEntryResponse")]
        System.Threading.Tasks.Task<Result> PushEntryAsync(string email, string password, Entry e, string inaccountid, bool precalcmonthlybalance);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullEntry", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullEntryResponse")]
        Entry PullEntry(string email, string password, string entryid, string inaccountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/PullEntry", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/PullEntryResponse")]
        System.Threading.Tasks.Task<Entry> PullEntryAsync(string email, string password, string entryid, string inaccountid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncError", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncErrorResponse")]
        Result LogSyncError(string email, string password, string error, string msg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncError", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncErrorResponse")]
        System.Threading.Tasks.Task<Result> LogSyncErrorAsync(string email, string password, string error, string msg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncSuccess", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncSuccessResponse")]
        Result LogSyncSuccess(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncSuccess", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/LogSyncSuccessResponse")]
        System.Threading.Tasks.Task<Result> LogSyncSuccessAsync(string email, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetDeletedObjects", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetDeletedObjectsResponse")]
        DeletedObject[] GetDeletedObjects(string email, string password, System.DateTime sinceUTCtime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/GetDeletedObjects", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/GetDeletedObjectsResponse")]
        System.Threading.Tasks.Task<DeletedObject[]> GetDeletedObjectsAsync(string email, string password, System.DateTime sinceUTCtime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/ProcessDeletedObjects", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/ProcessDeletedObjectsResponse")]
        Result ProcessDeletedObjects(string email, string password, DeletedObject[] deletedObjects);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/ProcessDeletedObjects", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/ProcessDeletedObjectsResponse")]
        System.Threading.Tasks.Task<Result> ProcessDeletedObjectsAsync(string email, string password, DeletedObject[] deletedObjects);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/CallAiAgent", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/CallAiAgentResponse")]
        Result CallAiAgent(string secToken, string licenseKey, string userLang, string aiChatDialogJson, string agentTypeString, string gdprConstentVersion, System.DateTime gdprConsentTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMyMicroBalanceSynchronize/CallAiAgent", ReplyAction="http://tempuri.org/IMyMicroBalanceSynchronize/CallAiAgentResponse")]
        System.Threading.Tasks.Task<Result> CallAiAgentAsync(string secToken, string licenseKey, string userLang, string aiChatDialogJson, string agentTypeString, string gdprConstentVersion, System.DateTime gdprConsentTime);
    }
}
