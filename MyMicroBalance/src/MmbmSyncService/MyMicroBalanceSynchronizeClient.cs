namespace MyMicroBalance.MmbmSyncService {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MyMicroBalanceSynchronizeClient : System.ServiceModel.ClientBase<MyMicroBalance.MmbmSyncService.IMyMicroBalanceSynchronize>, MyMicroBalance.MmbmSyncService.IMyMicroBalanceSynchronize {
        
        public MyMicroBalanceSynchronizeClient() {
        }
        
        public MyMicroBalanceSynchronizeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MyMicroBalanceSynchronizeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MyMicroBalanceSynchronizeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MyMicroBalanceSynchronizeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public MonthlyBalanceDiagnosticsResult GetMonthlyBalanceDiagnostics(string email, string password, string accountId, int fromMonth, int fromYear, int toMonth, int toYear) {
            return base.Channel.GetMonthlyBalanceDiagnostics(email, password, accountId, fromMonth, fromYear, toMonth, toYear);
        }
        
        public System.Threading.Tasks.Task<MonthlyBalanceDiagnosticsResult> GetMonthlyBalanceDiagnosticsAsync(string email, string password, string accountId, int fromMonth, int fromYear, int toMonth, int toYear) {
            return base.Channel.GetMonthlyBalanceDiagnosticsAsync(email, password, accountId, fromMonth, fromYear, toMonth, toYear);
        }

        public EntryDiagnosticsResult GetEntryDiagnostics(string email, string password, string accountId, System.DateTime dateFrom, System.DateTime dateTo, int pageSize, string continuationToken) {
            return base.Channel.GetEntryDiagnostics(email, password, accountId, dateFrom, dateTo, pageSize, continuationToken);
        }
        
        public System.Threading.Tasks.Task<EntryDiagnosticsResult> GetEntryDiagnosticsAsync(string email, string password, string accountId, System.DateTime dateFrom, System.DateTime dateTo, int pageSize, string continuationToken) {
            return base.Channel.GetEntryDiagnosticsAsync(email, password, accountId, dateFrom, dateTo, pageSize, continuationToken);
        }

        public EntryDiagnosticDetailsResult GetEntryDiagnosticDetails(string email, string password, string accountId, string[] entryIds) {
            return base.Channel.GetEntryDiagnosticDetails(email, password, accountId, entryIds);
        }
        
        public System.Threading.Tasks.Task<EntryDiagnosticDetailsResult> GetEntryDiagnosticDetailsAsync(string email, string password, string accountId, string[] entryIds) {
            return base.Channel.GetEntryDiagnosticDetailsAsync(email, password, accountId, entryIds);
        }
        
        public Result CheckUser(string email, string password, string license, int version) {
            return base.Channel.CheckUser(email, password, license, version);
        }
        
        public System.Threading.Tasks.Task<Result> CheckUserAsync(string email, string password, string license, int version) {
            return base.Channel.CheckUserAsync(email, password, license, version);
        }
        
        public Result LastUpdate(string email, string password) {
            return base.Channel.LastUpdate(email, password);
        }
        
        public System.Threading.Tasks.Task<Result> LastUpdateAsync(string email, string password) {
            return base.Channel.LastUpdateAsync(email, password);
        }
        
        public Result SetSyncDateTime(string email, string password, System.DateTime lastsync) {
            return base.Channel.SetSyncDateTime(email, password, lastsync);
        }
        
        public System.Threading.Tasks.Task<Result> SetSyncDateTimeAsync(string email, string password, System.DateTime lastsync) {
            return base.Channel.SetSyncDateTimeAsync(email, password, lastsync);
        }
        
        public Result SendTestkey(string email, string lang) {
            return base.Channel.SendTestkey(email, lang);
        }
        
        public System.Threading.Tasks.Task<Result> SendTestkeyAsync(string email, string lang) {
            return base.Channel.SendTestkeyAsync(email, lang);
        }
        
        public SyncEntity[] GetPropertyEntities(string email, string password) {
            return base.Channel.GetPropertyEntities(email, password);
        }
        
        public System.Threading.Tasks.Task<SyncEntity[]> GetPropertyEntitiesAsync(string email, string password) {
            return base.Channel.GetPropertyEntitiesAsync(email, password);
        }
        
        public SyncEntity[] GetAccountEntities(string email, string password) {
            return base.Channel.GetAccountEntities(email, password);
        }
        
        public System.Threading.Tasks.Task<SyncEntity[]> GetAccountEntitiesAsync(string email, string password) {
            return base.Channel.GetAccountEntitiesAsync(email, password);
        }
        
        public SyncEntity[] GetBalanceEntities(string email, string password) {
            return base.Channel.GetBalanceEntities(email, password);
        }
        
        public System.Threading.Tasks.Task<SyncEntity[]> GetBalanceEntitiesAsync(string email, string password) {
            return base.Channel.GetBalanceEntitiesAsync(email, password);
        }
        
        public SyncEntity[] GetSettingsEntities(string email, string password, System.DateTime lastsync) {
            return base.Channel.GetSettingsEntities(email, password, lastsync);
        }
        
        public System.Threading.Tasks.Task<SyncEntity[]> GetSettingsEntitiesAsync(string email, string password, System.DateTime lastsync) {
            return base.Channel.GetSettingsEntitiesAsync(email, password, lastsync);
        }
        
        public SyncEntity[] GetCategoryEntities(string email, string password, string accountid) {
            return base.Channel.GetCategoryEntities(email, password, accountid);
        }
        
        public System.Threading.Tasks.Task<SyncEntity[]> GetCategoryEntitiesAsync(string email, string password, string accountid) {
            return base.Channel.GetCategoryEntitiesAsync(email, password, accountid);
        }
        
        public SyncEntity[] GetEntryEntities(string email, string password, string accountid, System.DateTime lastsync) {
            return base.Channel.GetEntryEntities(email, password, accountid, lastsync);
        }
        
        public System.Threading.Tasks.Task<SyncEntity[]> GetEntryEntitiesAsync(string email, string password, string accountid, System.DateTime lastsync) {
            return base.Channel.GetEntryEntitiesAsync(email, password, accountid, lastsync);
        }
        
        public Result PushProperty(string email, string password, Property p) {
            return base.Channel.PushProperty(email, password, p);
        }
        
        public System.Threading.Tasks.Task<Result> PushPropertyAsync(string email, string password, Property p) {
            return base.Channel.PushPropertyAsync(email, password, p);
        }
        
        public Property PullProperty(string email, string password, string propertyid) {
            return base.Channel.PullProperty(email, password, propertyid);
        }
        
        public System.Threading.Tasks.Task<Property> PullPropertyAsync(string email, string password, string propertyid) {
            return base.Channel.PullPropertyAsync(email, password, propertyid);
        }
        
        public Result PushAccount(string email, string password, Account a, bool precalcallmonthlybalances) {
            return base.Channel.PushAccount(email, password, a, precalcallmonthlybalances);
        }
        
        public System.Threading.Tasks.Task<Result> PushAccountAsync(string email, string password, Account a, bool precalcallmonthlybalances) {
            return base.Channel.PushAccountAsync(email, password, a, precalcallmonthlybalances);
        }
        
        public Account PullAccount(string email, string password, string accountid) {
            return base.Channel.PullAccount(email, password, accountid);
        }
        
        public System.Threading.Tasks.Task<Account> PullAccountAsync(string email, string password, string accountid) {
            return base.Channel.PullAccountAsync(email, password, accountid);
        }
        
        public Result RecalculateAccountBalances(string email, string password, string accountid) {
            return base.Channel.RecalculateAccountBalances(email, password, accountid);
        }

        /// <summary>
        /// Recalculates balances for a specific account within a date range
        /// </summary>
        public Result RecalculateBalancesInAccountByDateRange(string email, string password, System.DateTime startdatetime, System.DateTime enddatetime, string accountid) {
            return base.Channel.RecalculateBalancesInAccountByDateRange(email, password, startdatetime, enddatetime, accountid);
        }
        
        public System.Threading.Tasks.Task<Result> RecalculateBalancesInAccountByDateRangeAsync(string email, string password, System.DateTime startdatetime, System.DateTime enddatetime, string accountid) {
            return base.Channel.RecalculateBalancesInAccountByDateRangeAsync(email, password, startdatetime, enddatetime, accountid);
        }

        public Result PushCategory(string email, string password, Category c, string inaccountid) {
            return base.Channel.PushCategory(email, password, c, inaccountid);
        }
        
        public System.Threading.Tasks.Task<Result> PushCategoryAsync(string email, string password, Category c, string inaccountid) {
            return base.Channel.PushCategoryAsync(email, password, c, inaccountid);
        }
        
        public Category PullCategory(string email, string password, string categoryid, string inaccountid) {
            return base.Channel.PullCategory(email, password, categoryid, inaccountid);
        }
        
        public System.Threading.Tasks.Task<Category> PullCategoryAsync(string email, string password, string categoryid, string inaccountid) {
            return base.Channel.PullCategoryAsync(email, password, categoryid, inaccountid);
        }
        
        public Result PushSetting(string email, string password, Setting s) {
            return base.Channel.PushSetting(email, password, s);
        }
        
        public System.Threading.Tasks.Task<Result> PushSettingAsync(string email, string password, Setting s) {
            return base.Channel.PushSettingAsync(email, password, s);
        }
        
        public Setting PullSetting(string email, string password, string settingname) {
            return base.Channel.PullSetting(email, password, settingname);
        }
        
        public System.Threading.Tasks.Task<Setting> PullSettingAsync(string email, string password, string settingname) {
            return base.Channel.PullSettingAsync(email, password, settingname);
        }
        
        public Result PushEntry(string email, string password, Entry e, string inaccountid, bool precalcmonthlybalance) {
            return base.Channel.PushEntry(email, password, e, inaccountid, precalcmonthlybalance);
        }
        
        public System.Threading.Tasks.Task<Result> PushEntryAsync(string email, string password, Entry e, string inaccountid, bool precalcmonthlybalance) {
            return base.Channel.PushEntryAsync(email, password, e, inaccountid, precalcmonthlybalance);
        }
        
        public Entry PullEntry(string email, string password, string entryid, string inaccountid) {
            return base.Channel.PullEntry(email, password, entryid, inaccountid);
        }
        
        public System.Threading.Tasks.Task<Entry> PullEntryAsync(string email, string password, string entryid, string inaccountid) {
            return base.Channel.PullEntryAsync(email, password, entryid, inaccountid);
        }

        public Result LogSyncError(string email, string password, string error, string msg) {
            return base.Channel.LogSyncError(email, password, error, msg);
        }
        
        public System.Threading.Tasks.Task<Result> LogSyncErrorAsync(string email, string password, string error, string msg) {
            return base.Channel.LogSyncErrorAsync(email, password, error, msg);
        }
        
        public Result LogSyncSuccess(string email, string password) {
            return base.Channel.LogSyncSuccess(email, password);
        }
        
        public System.Threading.Tasks.Task<Result> LogSyncSuccessAsync(string email, string password) {
            return base.Channel.LogSyncSuccessAsync(email, password);
        }
        
        public DeletedObject[] GetDeletedObjects(string email, string password, System.DateTime sinceUTCtime) {
            return base.Channel.GetDeletedObjects(email, password, sinceUTCtime);
        }
        
        public System.Threading.Tasks.Task<DeletedObject[]> GetDeletedObjectsAsync(string email, string password, System.DateTime sinceUTCtime) {
            return base.Channel.GetDeletedObjectsAsync(email, password, sinceUTCtime);
        }
        
        public Result ProcessDeletedObjects(string email, string password, DeletedObject[] deletedObjects) {
            return base.Channel.ProcessDeletedObjects(email, password, deletedObjects);
        }
        
        public System.Threading.Tasks.Task<Result> ProcessDeletedObjectsAsync(string email, string password, DeletedObject[] deletedObjects) {
            return base.Channel.ProcessDeletedObjectsAsync(email, password, deletedObjects);
        }
        
        public Result CallAiAgent(string secToken, string licenseKey, string userLang, string aiChatDialogJson, string agentTypeString, string gdprConstentVersion, System.DateTime gdprConsentTime) {
            return base.Channel.CallAiAgent(secToken, licenseKey, userLang, aiChatDialogJson, agentTypeString, gdprConstentVersion, gdprConsentTime);
        }
        
        public System.Threading.Tasks.Task<Result> CallAiAgentAsync(string secToken, string licenseKey, string userLang, string aiChatDialogJson, string agentTypeString, string gdprConstentVersion, System.DateTime gdprConsentTime) {
            return base.Channel.CallAiAgentAsync(secToken, licenseKey, userLang, aiChatDialogJson, agentTypeString, gdprConstentVersion, gdprConsentTime);
        }
    }
}
