/*
 * Runs synchronization between the local data model and the remote sync web service, either once
 * or as a repeating loop. It checks the credentials first. It then prepares reference-pair
 * handling and, when needed, syncs deleted objects, settings, properties, accounts and balances in
 * a fixed order, where each step runs only if the step before it succeeded. After the data has
 * moved, balances are compared. On a mismatch the repair escalates in stages: a reference-pair
 * audit, recalculation, an entry repair the user approves, and finally a diagnostics dialog. Each
 * pass gets a fresh SyncInformation, which the entity synchronizers, the reference-pair
 * synchronizer and the diagnostic summary all share, and dialogs are marshalled to the main form's
 * thread through UiInvoke or UiInvokeSync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Datamodel;
using System.Globalization;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Log;
using System.Threading;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// Holds per-pass state in fields (syncInformation, diagnostic captures, pending navigation),
    /// so one instance should drive one startSync call at a time.
    /// </summary>
    public class SyncController
    {
        /// <summary>
        /// Set by prepareReferencePairs so that finishBalanceCheck, which does not receive the
        /// interactive flag, can decide whether to show the reference-pair failure dialog and
        /// report it as shown.
        /// </summary>
        private bool referencePairInteractive;
        private ExceptionHandler exceptionHandler;
        private Datamodel.Datamodel datamodel;
        private SingletonProgressBar formProgressBar;
        private SyncWebserviceWrapper syncWebserviceWrapper;
        private Form1 mainForm;
        private MmbmSynchronizer mmbmSynchronizer;
        /// <summary>
        /// Only read and written through the AlwaysSync property; inside startSync the parameter of
        /// the same name shadows this field, so the loop there is driven by the parameter and the
        /// form's setting.
        /// </summary>
        private Boolean alwaysSync = false;
        /// <summary>
        /// Set true at the start of each pass and false when the pass ends or an exception is
        /// caught; exposed read-only through SyncRunning.
        /// </summary>
        private Boolean syncRunning = false;
        /// <summary>
        /// 300000 ms between passes in always-sync mode; startSync splits it into 500 sleeps of 600
        /// ms so that switching the setting off stops the wait within about 600 ms.
        /// </summary>
        private int threadSleepTime = 300000; //sleeping time between Syncs in ms
        private SyncInformation syncInformation;
        private SyncStatusManager syncStatusManager;
        /// <summary>
        /// Overwritten by every checkBalanceEqualityWithFeedback call, so the diagnostics dialog
        /// always gets the remote end months of the most recent balance comparison.
        /// </summary>
        private Dictionary<string, DateTime> diagnosticRemoteEndMonths;
        /// <summary>
        /// Captured together with diagnosticRemoteEndMonths and passed unchanged to the diagnostics
        /// controller.
        /// </summary>
        private Dictionary<string, string> diagnosticRemoteNames;
        /// <summary>
        /// Set when the user picks a month in the diagnostics dialog; cleared at the start of each
        /// pass and run once by openPendingDiagnosticMonth after the pass has finished.
        /// </summary>
        private Action pendingDiagnosticNavigation;
        /// <summary>
        /// Reset per pass; set by AutoFixEntryDifferences when duplicate IDs were rewritten, which
        /// makes the short no-transfer path still push a new sync timestamp to the server.
        /// </summary>
        private bool duplicateIdsRepaired;

        /// <summary>
        /// Error codes passed as internalError to logSyncError; each code except
        /// _SYNC_NOT_SUCCESSFUL is also recorded as a failure in the diagnostic summary.
        /// </summary>
        private const string _FIN_REMOTE_SYNC_ERROR = "finalize-remote-sync-error";
        private const string _ACCOUNT_SYNC_ERROR = "account-sync-error";
        private const string _BALANCE_SYNC_ERROR = "balance-sync-error";
        private const string _BALANCE_EQUALITY_ERROR = "balances-do-not-match-error";
        private const string _PROPERTIES_SYNC_ERROR = "properties-sync-error";
        private const string _PARAMETER_SYNC_ERROR = "parameter-sync-error";
        private const string _DELETED_OBJS_SYNC_ERROR = "deleted-objects-sync-error";
        /// <summary>
        /// Final error code for a failed pass; logSyncError does not record it as a diagnostic
        /// failure, because its callers already pass the summary's full log message.
        /// </summary>
        private const string _SYNC_NOT_SUCCESSFUL = "sync-not-successful-error";
        private const string _N_A_MSG = "N/A";

        /// <summary>
        /// Builds the reference-pair synchronizer for this pass and stores it in
        /// syncInformation.ReferencePairs, then returns its Prepare result. When interactive,
        /// conflicts open modal dialogs on the UI thread; otherwise every question is answered with
        /// Cancel or null without user input.
        /// </summary>
        private bool prepareReferencePairs(string username, string password, DateTime lastSync, bool interactive)
        {
            // Remembered for finishBalanceCheck, which may have to show reference-pair failures
            // later in the same pass.
            referencePairInteractive = interactive;
            var source = datamodel.CommonDatasource as Function.IO.Datasource.XmlFilesource;
            // Reference pairs are supported only for the XML file datasource; with any other
            // source no synchronizer is created and the pass reports a reference-mode check
            // failure.
            if (source == null)
            {
                return false;
            }
            // Lets the reference-pair logic recalculate local balances through the XML source's
            // own routine.
            syncInformation.ReferencePairLocalRecalculation = source.RecalculateReferencePairBalancesV2;
            var store = new ReferencePairRemoteStoreV2(syncWebserviceWrapper, username, password);
            // The local XML store and the remote store are compared against the last local sync
            // time. Single conflicts go to chooseReferencePair when interactive, and balance
            // recalculation needs are reported back into syncInformation.
            syncInformation.ReferencePairs = new ReferencePairSynchronizer(
                new ReferencePairXmlStoreV2(datamodel),
                store,
                lastSync,
                null,
                conflict => interactive
                    ? UiInvokeSync(() => chooseReferencePair(conflict))
                    : ReferencePairChoice.Cancel,
                syncInformation.requireReferencePairBalanceRecalculation);
            // && binds tighter than ||, so an account is in scope when it exists locally and the
            // user is its master, or when the remote store reports it as an own account even if it
            // is missing locally.
            syncInformation.ReferencePairs.IsAccountInSyncScope = id =>
            {
                var account = datamodel.getAccountFromAccountList(id);
                return account != null && account.UserIsAccountMaster || store.IsOwnAccount(id);
            };
            syncInformation.ReferencePairs.Diagnostics = syncInformation.Diagnostics;
            syncInformation.ReferencePairs.Interactive = interactive;
            // Asks which reference mode wins when the local and remote Transfer settings differ;
            // non-interactive runs cancel.
            syncInformation.ReferencePairs.ChooseModeWithDeferral =
                (local, remote) => interactive
                    ? UiInvokeSync(() => chooseReferenceMode(local, remote))
                    : ReferenceModeChoice.Cancel;
            // Batch review of several pair conflicts; returning null in non-interactive runs
            // matches the result of a cancelled review dialog.
            syncInformation.ReferencePairs.ChoosePairs =
                conflicts => interactive
                    ? UiInvokeSync(() => chooseReferencePairs(conflicts))
                    : null;
            return syncInformation.ReferencePairs.Prepare();
        }

        /// <summary>
        /// Shows local and remote Transfer values in the main form's style, or with default style
        /// and no icon when there is no main form. Ignore maps to Skip, any result other than OK
        /// maps to Cancel, and OK maps to Remote for Choice 2 and to Local for any other choice.
        /// </summary>
        private ReferenceModeChoice chooseReferenceMode(ReferenceModeState local, ReferenceModeState remote)
        {
            using (var form = new UserInterface.Synchronize.ReferencePairChoiceForm(
                local.Transfer, remote.Transfer, mainForm == null ? null : mainForm.styleColors,
                mainForm == null ? 0 : mainForm.styleNumber, mainForm == null ? null : mainForm.Icon))
            {
                var result = form.ShowDialog(mainForm);
                if (result == DialogResult.Ignore)
                {
                    return ReferenceModeChoice.Skip;
                }
                return result != DialogResult.OK
                    ? ReferenceModeChoice.Cancel
                    : (form.Choice == 2 ? ReferenceModeChoice.Remote : ReferenceModeChoice.Local);
            }
        }

        /// <summary>
        /// Passes SyncLegacyMode a callback that gets the local and remote mode states. Each side
        /// is wrapped as a SettingsEntity whose fingerprint is the MD5 of the setting name joined
        /// with that side's Transfer value, so equal Transfer values produce equal fingerprints and
        /// match decides direction from fingerprint and update time.
        /// </summary>
        private bool syncReferenceModeSetting(string username, string password)
        {
            return syncInformation.ReferencePairs.SyncLegacyMode((local, remote) =>
                {
                    var name = "transferReferencedEntries";
                    var localEntity = new SettingsEntity(
                        name, local.Updated, Function.Utility.MD5.getMD5(name + local.Transfer),
                        name, SyncOriginType.Datamodel, datamodel, username, password, mainForm);
                    var remoteEntity = new SettingsEntity(
                        name, remote.Updated, Function.Utility.MD5.getMD5(name + remote.Transfer),
                        name, SyncOriginType.Remote, datamodel, username, password, mainForm);
                    // Any state other than the three handled ones makes the callback return false,
                    // which startSync logs as a parameter sync error.
                    switch (localEntity.match(remoteEntity))
                    {
                        case SyncEntityState.Synchrone:
                            return true;
                        case SyncEntityState.SyncLocaleToServer:
                            return localEntity.sync(syncInformation);
                        case SyncEntityState.SyncServerToLocale:
                            return remoteEntity.sync(syncInformation);
                        default:
                            return false;
                    }
                });
        }

        /// <summary>
        /// Builds one review row per conflict. Ignore turns into Skip for every conflict (an array
        /// of the same length), OK returns the form's choices, and any other result returns null,
        /// meaning the review was cancelled.
        /// </summary>
        private IList<ReferencePairChoice> chooseReferencePairs(IList<ReferencePairConflict> conflicts)
        {
            var rows = conflicts.Select(createReferenceReviewRow).ToList();
            using (var form = new UserInterface.Synchronize.ReferencePairReviewForm(
                rows, datamodel.Parameter.TransferReferencedEntries, mainForm == null ? null : mainForm.styleColors,
                mainForm == null ? 0 : mainForm.styleNumber, mainForm == null ? null : mainForm.Icon))
            {
                var result = form.ShowDialog(mainForm);
                if (result == DialogResult.Ignore)
                {
                    return conflicts.Select(c => ReferencePairChoice.Skip).ToArray();
                }
                return result == DialogResult.OK ? form.Choices : null;
            }
        }

        /// <summary>
        /// Builds one review row for a conflict. Shared names or schedules are shown once in
        /// PairText, and differing ones are repeated per entry in the local and remote texts.
        /// </summary>
        private UserInterface.Synchronize.ReferencePairReviewRow createReferenceReviewRow(
            ReferencePairConflict conflict)
        {
            // Up to four entries, two per side; missing entries are dropped before names and
            // schedules are collected.
            var entries = new[] { conflict.Local.First, conflict.Local.Second, conflict.Remote.First, conflict.Remote.Second }
                .Where(e => e != null).ToArray();
            var nameId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id;
            // Takes each entry's value for the default Name property, dropping empty names and
            // duplicates, so four entries all named "Rent" yield one name.
            var pairNames = entries.Select(e =>
                    (e.ValueList ?? new List<Value>()).FirstOrDefault(v => v != null &&
                        ReferencePairRules.SameId(v.PropertyId, nameId)))
                .Where(v => v != null).Select(v => Convert.ToString(v.ValueObject))
                .Where(n => !string.IsNullOrEmpty(n)).Distinct().ToArray();
            // Identical schedule strings collapse; exactly one distinct schedule is appended to
            // PairText, while two or more make each side list its own schedule per entry.
            var schedules = entries.Select(referenceReviewSchedule).Distinct().ToArray();
            // With a single shared name the side texts omit names, because PairText already shows
            // it; with two or more, each side also lists its entry names.
            var showingSeveralPairs = pairNames.Length > 1;
            var showingSeveralSchedules = schedules.Length > 1;
            var row = new UserInterface.Synchronize.ReferencePairReviewRow
            {
                PairText = string.Join(Environment.NewLine, pairNames) +
                    (schedules.Length == 1 ? Environment.NewLine + schedules[0] : ""),
                LocalText = referencePairReviewText(conflict.Local, showingSeveralPairs, showingSeveralSchedules),
                RemoteText = referencePairReviewText(conflict.Remote, showingSeveralPairs, showingSeveralSchedules),
                LocalAllowed = conflict.LocalSelectable,
                RemoteAllowed = conflict.RemoteSelectable,
                SuggestedChoice = conflict.SuggestedChoice,
                LocalProposalText = referenceCopyProposalText(conflict.Local, conflict.LocalCopyProposal),
                RemoteProposalText = referenceCopyProposalText(conflict.Remote, conflict.RemoteCopyProposal)
            };
            // When neither side can be chosen, the row carries a blocked message instead of
            // letting the user pick.
            if (!conflict.LocalSelectable && !conflict.RemoteSelectable)
            {
                row.UnresolvedText = SOLVARA.Languages.Dictionary.getWord("refpair_reviewBlocked");
            }
            return row;
        }

        /// <summary>
        /// Returns null when no copy proposal exists. Otherwise it names the income and expense
        /// accounts of the original pair; the proposal object only decides whether any text is
        /// produced.
        /// </summary>
        private string referenceCopyProposalText(
            ReferencePairState original, ReferencePairState proposal)
        {
            if (proposal == null)
            {
                return null;
            }
            // The income entry is First when First is Income, otherwise Second; the expense entry
            // is chosen the same way for Expenditure.
            var income = original.First.Kind == EntryKind.Income ? original.First : original.Second;
            var expense = original.First.Kind == EntryKind.Expenditure ? original.First : original.Second;
            return string.Format(SOLVARA.Languages.Dictionary.getWord("refpair_reviewCopyProposal"),
                datamodel.getAccountNameById(income.AccountId),
                datamodel.getAccountNameById(expense.AccountId));
        }

        /// <summary>
        /// A one-off entry shows its date. A regular range shows "start - end (interval)". An
        /// UnregularList shows its dates separated by commas, which is an empty string when there
        /// are none.
        /// </summary>
        private static string referenceReviewSchedule(ReferencePairEntryData entry)
        {
            if (!entry.Regular)
            {
                return entry.Date.ToShortDateString();
            }
            return entry.RangeKind != DateRangeKind.UnregularList
                ? entry.StartDate.ToShortDateString() + " - " + entry.EndDate.ToShortDateString() +
                    " (" + entry.Interval + ")"
                : string.Join(", ", (entry.Dates ?? new List<DateTime>()).Select(d => d.ToShortDateString()));
        }

        /// <summary>
        /// Builds one side's text for the review dialog: per entry a line "account: income/expense
        /// amount", plus name and schedule lines when the row has several of them. A missing entry
        /// gets the localized missing text, and the trailing newline is trimmed.
        /// </summary>
        private string referencePairReviewText(
            ReferencePairState state, bool showNames, bool showSchedules)
        {
            var amountId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id;
            var nameId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id;
            var text = new StringBuilder();
            foreach (var entry in new[] { state.First, state.Second })
            {
                if (entry == null)
                {
                    text.AppendLine(SOLVARA.Languages.Dictionary.getWord("refpair_missing"));
                    continue;
                }
                var values = entry.ValueList ?? new List<Value>();
                var amount = values.FirstOrDefault(v => v != null &&
                    ReferencePairRules.SameId(v.PropertyId, amountId));
                var name = values.FirstOrDefault(v => v != null &&
                    ReferencePairRules.SameId(v.PropertyId, nameId));
                var rawAmount = amount == null ? null : amount.ValueObject;
                // Numeric amounts use the culture's N2 format, for example 1234.5 becomes
                // "1,234.50" under en-US. Other types go through Convert.ToString, which turns a
                // missing amount into an empty string.
                var amountText = rawAmount is double || rawAmount is float || rawAmount is decimal ||
                    rawAmount is int || rawAmount is long
                    ? ((IFormattable)rawAmount).ToString("N2", CultureInfo.CurrentCulture)
                    : Convert.ToString(rawAmount, CultureInfo.CurrentCulture);
                text.AppendLine(datamodel.getAccountNameById(entry.AccountId) + ": " +
                    SOLVARA.Languages.Dictionary.getWord(
                        entry.Kind == EntryKind.Income ? "refpair_income" : "refpair_expense") + " " +
                    amountText);
                if (showNames)
                {
                    text.AppendLine(Convert.ToString(name == null ? null : name.ValueObject));
                }
                if (showSchedules)
                {
                    text.AppendLine(referenceReviewSchedule(entry));
                }
            }
            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// Dialog for a single conflict: the local block under a "PC" header and the remote block
        /// under "Online". Each button is enabled only if its side is valid; anything but OK
        /// cancels, and Choice 1 means Local while any other choice means Remote.
        /// </summary>
        private ReferencePairChoice chooseReferencePair(ReferencePairConflict conflict)
        {
            var text = new StringBuilder();
            text.AppendLine("PC");
            appendReferencePair(text, conflict.Local, conflict.LocalValid);
            text.AppendLine();
            text.AppendLine("Online");
            appendReferencePair(text, conflict.Remote, conflict.RemoteValid);
            using (var form = createReferenceChoice(
                SOLVARA.Languages.Dictionary.getWord("refpair_pairConflict"), text.ToString(),
                SOLVARA.Languages.Dictionary.getWord("refpair_useLocal"),
                SOLVARA.Languages.Dictionary.getWord("refpair_useRemote"),
                conflict.LocalValid, conflict.RemoteValid))
            {
                if (form.ShowDialog(mainForm) != DialogResult.OK)
                {
                    return ReferencePairChoice.Cancel;
                }
                return form.Choice == 1 ? ReferencePairChoice.Local : ReferencePairChoice.Remote;
            }
        }

        /// <summary>
        /// Creates the two-button choice form, taking style colors, style number and icon from the
        /// main form when one exists.
        /// </summary>
        private UserInterface.Synchronize.ReferencePairChoiceForm createReferenceChoice(
            string description, string details, string first, string second, bool firstEnabled, bool secondEnabled)
        {
            return new UserInterface.Synchronize.ReferencePairChoiceForm(
                description, details, first, second, firstEnabled, secondEnabled,
                mainForm == null ? null : mainForm.styleColors,
                mainForm == null ? 0 : mainForm.styleNumber, mainForm == null ? null : mainForm.Icon);
        }

        /// <summary>
        /// Writes each entry of a pair as four lines: account | name, kind | raw amount, schedule,
        /// and ID. The amount is unformatted here, unlike in the review text. If missingText is
        /// given, the validity line is left out and missingText replaces the default text for an
        /// absent entry.
        /// </summary>
        private void appendReferencePair(
            StringBuilder text, ReferencePairState state, bool valid, string missingText = null)
        {
            if (missingText == null)
            {
                text.AppendLine(SOLVARA.Languages.Dictionary.getWord(valid ? "refpair_valid" : "refpair_invalid"));
            }
            var amountId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id;
            var nameId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id;
            foreach (var entry in new[] { state.First, state.Second })
            {
                if (entry == null)
                {
                    text.AppendLine(missingText ?? SOLVARA.Languages.Dictionary.getWord("refpair_missing"));
                    continue;
                }
                var values = entry.ValueList ?? new List<Value>();
                var amount = values.FirstOrDefault(v => v != null && ReferencePairRules.SameId(v.PropertyId, amountId));
                var name = values.FirstOrDefault(v => v != null && ReferencePairRules.SameId(v.PropertyId, nameId));
                text.AppendLine(datamodel.getAccountNameById(entry.AccountId) + " | " +
                    Convert.ToString(name == null ? null : name.ValueObject));
                text.AppendLine(SOLVARA.Languages.Dictionary.getWord(entry.Kind == EntryKind.Income
                    ? "refpair_income" : "refpair_expense") + " | " +
                    Convert.ToString(amount == null ? null : amount.ValueObject, CultureInfo.CurrentCulture));
                // Same schedule rules as referenceReviewSchedule: a single date, a range with its
                // interval, or a comma list for UnregularList.
                text.AppendLine(entry.Regular
                    ? (entry.RangeKind == DateRangeKind.UnregularList
                        ? string.Join(", ", (entry.Dates ?? new List<DateTime>()).Select(d => d.ToShortDateString()))
                        : entry.StartDate.ToShortDateString() + " - " + entry.EndDate.ToShortDateString() +
                            " (" + entry.Interval + ")")
                    : entry.Date.ToShortDateString());
                text.AppendLine("ID: " + entry.Id);
            }
        }

        /// <summary>
        /// Builds the failure dialog shown after the reference-pair sync has stopped on a pair.
        /// Read failures show only technical details. For "MissingOldPair" with exactly one side
        /// fully absent, the description names the side where the pair is missing.
        /// </summary>
        private UserInterface.Synchronize.ReferencePairChoiceForm createReferenceFailureDialog(
            string failure, ReferencePairConflict conflict)
        {
            var partnerMissingAtPc = failure == "MissingOldPair" &&
                conflict.Local.First == null && conflict.Local.Second == null;
            var partnerMissingInApp = failure == "MissingOldPair" &&
                conflict.Remote.First == null && conflict.Remote.Second == null;
            var readOnly = failure == "ReadPair" || failure == "ReadAfterWrite";
            var description = SOLVARA.Languages.Dictionary.getWord("refpair_failed");
            // != on two bools acts as exclusive or; if both sides or neither side are missing
            // there is no single side to name, and the generic or read-failure text is used.
            if (partnerMissingAtPc != partnerMissingInApp)
            {
                description = string.Format(SOLVARA.Languages.Dictionary.getWord("refpair_missingOldPair"),
                    SOLVARA.Languages.Dictionary.getWord(
                        partnerMissingAtPc ? "refpair_atPc" : "refpair_inApp"));
            }
            else if (readOnly)
            {
                description = SOLVARA.Languages.Dictionary.getWord("refpair_readFailed");
            }
            var text = new StringBuilder();
            if (!readOnly)
            {
                text.AppendLine(SOLVARA.Languages.Dictionary.getWord("refpair_onPc"));
                // The missingText argument also suppresses the validity line, so in the
                // missing-side case only the entries and the not-found notice are shown.
                appendReferencePair(text, conflict.Local, conflict.LocalValid,
                    partnerMissingAtPc != partnerMissingInApp
                        ? string.Format(SOLVARA.Languages.Dictionary.getWord("refpair_notFoundAt"),
                            SOLVARA.Languages.Dictionary.getWord("refpair_atPc"))
                        : null);
                text.AppendLine();
                text.AppendLine(SOLVARA.Languages.Dictionary.getWord("refpair_reviewApp"));
                appendReferencePair(text, conflict.Remote, conflict.RemoteValid,
                    partnerMissingAtPc != partnerMissingInApp
                        ? string.Format(SOLVARA.Languages.Dictionary.getWord("refpair_notFoundAt"),
                            SOLVARA.Languages.Dictionary.getWord("refpair_inApp"))
                        : null);
                text.AppendLine();
            }
            text.AppendLine(SOLVARA.Languages.Dictionary.getWord("refpair_technicalDetails"));
            text.AppendLine(failure);
            // Uses the overload that takes only a description and details, with the failure title
            // set as the window text.
            return new UserInterface.Synchronize.ReferencePairChoiceForm(
                description, text.ToString(), mainForm == null ? null : mainForm.styleColors,
                mainForm == null ? 0 : mainForm.styleNumber, mainForm == null ? null : mainForm.Icon)
            {
                Text = SOLVARA.Languages.Dictionary.getWord("refpair_failureTitle")
            };
        }

        /// <summary>
        /// Lists every deferred issue with its reason, the state of both sides and the technical
        /// pair keys. The description differs depending on whether the pass completed.
        /// </summary>
        private UserInterface.Synchronize.ReferencePairChoiceForm createReferenceDeferredDialog(
            bool completed, IList<ReferencePairIssue> issues)
        {
            var text = new StringBuilder();
            foreach (var issue in issues)
            {
                // "MissingPartner" and "DeletedPair" have their own texts; any other reason uses
                // the generic related-state text.
                text.AppendLine(SOLVARA.Languages.Dictionary.getWord(
                    issue.Reason == "MissingPartner" ? "refpair_stateMissing" :
                    issue.Reason == "DeletedPair" ? "refpair_stateDeleted" : "refpair_stateRelated"));
                foreach (var localSide in new[] { true, false })
                {
                    text.AppendLine(SOLVARA.Languages.Dictionary.getWord(localSide ? "refpair_onPc" : "refpair_reviewApp"));
                    var state = localSide ? issue.Pair.Local : issue.Pair.Remote;
                    // A null state means that side was not read, which is different from a side
                    // that was read and lacks an entry.
                    if (state == null)
                    {
                        text.AppendLine(SOLVARA.Languages.Dictionary.getWord("refpair_stateUnread"));
                    }
                    else
                    {
                        // Passing missingText means the false validity argument is never shown;
                        // only entries or the missing text appear.
                        appendReferencePair(text, state, false,
                            SOLVARA.Languages.Dictionary.getWord("refpair_missing"));
                    }
                    text.AppendLine();
                }
                text.AppendLine(SOLVARA.Languages.Dictionary.getWord("refpair_technicalDetails"));
                text.AppendLine(issue.Reason + " | " + issue.Side);
                text.AppendLine(issue.Pair.Key.FirstAccountId + " / " + issue.Pair.Key.FirstEntryId);
                text.AppendLine(issue.Pair.Key.SecondAccountId + " / " + issue.Pair.Key.SecondEntryId);
                text.AppendLine();
            }
            var description = SOLVARA.Languages.Dictionary.getWord(completed
                ? "refpair_stateComplete" : "refpair_stateIncomplete") + Environment.NewLine + Environment.NewLine +
                SOLVARA.Languages.Dictionary.getWord("refpair_stateDeferredInfo");
            return new UserInterface.Synchronize.ReferencePairChoiceForm(
                description, text.ToString(), mainForm == null ? null : mainForm.styleColors,
                mainForm == null ? 0 : mainForm.styleNumber, mainForm == null ? null : mainForm.Icon)
            {
                Text = SOLVARA.Languages.Dictionary.getWord("refpair_stateTitle"),
                Name = "referenceStateDeferred"
            };
        }

        /// <summary>
        /// Does nothing in non-interactive runs. It otherwise runs synchronously on the UI thread,
        /// so the sync thread waits until the message is closed. A cancelled review shows an info
        /// box, a failure without an unresolved pair shows a read or generic warning, and otherwise
        /// the detailed failure dialog is shown.
        /// </summary>
        private void showReferencePairFailure(bool interactive)
        {
            if (!interactive)
            {
                return;
            }
            // The dialog results are returned only because UiInvokeSync needs a Func; the caller
            // ignores them.
            UiInvokeSync(() =>
                {
                    var sync = syncInformation.ReferencePairs;
                    if (sync != null && sync.ReviewCancelled)
                    {
                        return MessageBox.Show(mainForm, SOLVARA.Languages.Dictionary.getWord("refpair_reviewCancelled"),
                            SOLVARA.Languages.Dictionary.getWord("refpair_title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    var conflict = sync == null ? null : sync.UnresolvedPair;
                    if (conflict == null)
                    {
                        var message = SOLVARA.Languages.Dictionary.getWord(
                            sync != null && (sync.Failure == "ReadPair" || sync.Failure == "ReadAfterWrite")
                                ? "refpair_readFailed" : "refpair_failed");
                        return MessageBox.Show(mainForm, message,
                            SOLVARA.Languages.Dictionary.getWord("refpair_title"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    using (var form = createReferenceFailureDialog(sync.Failure, conflict))
                    {
                        return form.ShowDialog(mainForm);
                    }
                });
        }

        /// <summary>
        /// Wires the collaborators and creates an empty SyncInformation. An exception is logged,
        /// not thrown, and leaves the fields after the failing statement unassigned.
        /// </summary>
        public SyncController(Datamodel.Datamodel datamodel, Form1 mainForm, SingletonProgressBar formProgressBar, MmbmSynchronizer mmbmSynchronizer)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            try
            {
                this.datamodel = datamodel;
                this.mainForm = mainForm;
                this.formProgressBar = formProgressBar;
                this.mmbmSynchronizer = mmbmSynchronizer;
                syncInformation = new SyncInformation();
                syncWebserviceWrapper = new SyncWebserviceWrapper(this.datamodel, this.mainForm);
                syncStatusManager = SyncStatusManager.getInstance();
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when startSync(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Fire-and-forget: from another thread the action is queued with BeginInvoke, so it can
        /// run after this method returns. On the UI thread, or with no usable main form, it runs at
        /// once on the current thread.
        /// </summary>
        private void UiInvoke(Action action)
        {
            if (mainForm != null && !mainForm.IsDisposed)
            {
                if (mainForm.InvokeRequired)
                {
                    mainForm.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Blocking variant of UiInvoke: Invoke waits for the UI thread and returns the delegate's
        /// result as object, which is cast back to T.
        /// </summary>
        private T UiInvokeSync<T>(Func<T> func)
        {
            if (mainForm != null && !mainForm.IsDisposed)
            {
                if (mainForm.InvokeRequired)
                {
                    return (T)mainForm.Invoke(func);
                }
                else
                {
                    return func();
                }
            }
            else
            {
                return func();
            }
        }

        /// <summary>
        /// Validates credentials once, then runs passes in a do-while loop while always-sync stays
        /// on. SyncInProgress is cleared after the loop, also when validation fails. Passes are
        /// interactive (dialogs and popups) only when alwaysSync is false.
        /// </summary>
        public void startSync(string username, string password, string licensekey, Boolean alwaysSync, int currentWeltatroVersion)
        {
            if (ConstantSettings.logging == true)
            {
                WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, this.GetType().Name.ToString(), "Start Synchronisation");
            }
            if (validateCredentials(username, password, licensekey, currentWeltatroVersion) == true)
            {
                do
                {
                    // Per-pass reset: result-logging flag, diagnostic summary, pending navigation
                    // and duplicate-repair flag, so nothing leaks from the previous iteration.
                    var syncResultLogged = false;
                    var diagnosticSummary = new SyncDiagnosticSummary();
                    pendingDiagnosticNavigation = null;
                    duplicateIdsRepaired = false;
                    // A new SyncInformation each pass drops pending balance accounts and
                    // reference-pair state from earlier passes.
                    syncInformation = new SyncInformation { Diagnostics = diagnosticSummary };
                    try
                    {
                        Boolean retVal = false;
                        Boolean diagnosticShown = false;
                        syncRunning = true;
                        formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("startingsync"), 10); //10%
                        diagnosticSummary.step("Start", "ReadSyncState");
                        DateTime lastDatamodelSyncTime = datamodel.getLastSyncDateTime();
                        DateTime lastDatamodelUpdateTime = datamodel.getLastUpdateDateTime();
                        // On any failure getLastServerSyncTime returns the current UTC time, which
                        // will normally not equal the local update time, so the full sync path is
                        // taken.
                        DateTime lastServerSyncTime = this.getLastServerSyncTime(username, password);

                        diagnosticSummary.step("ReferencePairs", "PrepareReferenceMode");
                        var referencePairsReady = prepareReferencePairs(username, password, lastDatamodelSyncTime, !alwaysSync);
                        // Short-circuit: LegacyModeSyncRequired is read only when preparation
                        // succeeded, since on failure no synchronizer may exist for this pass.
                        var referenceModeSyncRequired = referencePairsReady &&
                            syncInformation.ReferencePairs.LegacyModeSyncRequired;
                        var referenceModeSyncReady = true;
                        if (referenceModeSyncRequired)
                        {
                            diagnosticSummary.step("Settings", "SyncReferenceModeSetting");
                            referenceModeSyncReady = syncReferenceModeSetting(username, password);
                        }
                        formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("datacheck"), 25);
                        // Outcomes are checked in order: failed preparation, failed mode-setting
                        // sync, then the full path or the short balance-check path.
                        if (!referencePairsReady)
                        {
                            showReferencePairFailure(!alwaysSync);
                            diagnosticShown = !alwaysSync;
                            this.logSyncError(username, password, _PARAMETER_SYNC_ERROR, "reference-mode-check-failed");
                        }
                        else if (!referenceModeSyncReady)
                        {
                            diagnosticSummary.fail("Settings", "SyncReferenceModeSetting", "SettingSyncFailed");
                            this.logSyncError(username, password, _PARAMETER_SYNC_ERROR, "N/A");
                        }
                        else if ((hasEqualMainDateTime(lastDatamodelUpdateTime, lastServerSyncTime) == false) ||
                            syncInformation.ReferencePairs.FullAudit)
                        {
                            DeletedObjectsSynchronizer deletedObjectsSynchronizer = new DeletedObjectsSynchronizer(datamodel, username, password, syncWebserviceWrapper);
                            if (ConstantSettings.logging == true)
                            {
                                WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, this.GetType().Name.ToString(), "Sync Deleted Objects");
                            }
                            formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("syncdeltetdobjects"), 30); //30%
                            diagnosticSummary.step("Deletion", "SyncDeletedObjects");
                            // Deletions go first, and the model and UI are reloaded right away, so
                            // that settings, properties and accounts sync against data with those
                            // removals applied.
                            if (deletedObjectsSynchronizer.syncDeletedObjects(lastDatamodelSyncTime) == true)
                            {
                                datamodel.reloadBasicDataFromDatasource();
                                if (mainForm != null)
                                {
                                    mainForm.updateAllControlsAfterSync();
                                }
                                if (ConstantSettings.logging == true)
                                {
                                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, this.GetType().Name.ToString(), "Sync Settings");
                                }
                                formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("syncsettings"), 40); //40%

                                diagnosticSummary.step("Settings", "SyncSettings");
                                if (syncParameter(username, password, lastDatamodelSyncTime, lastDatamodelUpdateTime) == true)
                                {
                                    if (ConstantSettings.logging == true)
                                    {
                                        WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, this.GetType().Name.ToString(), "Sync Properties");
                                    }

                                    formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("syncproperties"), 45); //45%
                                    diagnosticSummary.step("Properties", "SyncProperties");
                                    if (syncProperties(username, password, lastDatamodelSyncTime, lastDatamodelUpdateTime) == true)
                                    {
                                        // Marks progress after properties; every later branch
                                        // either keeps this or sets it to false before logging its
                                        // error.
                                        retVal = true;
                                        if (ConstantSettings.logging == true)
                                        {
                                            WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, this.GetType().Name.ToString(), "Sync Accounts");
                                        }

                                        formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("syncaccounts"), 65); //65%
                                        diagnosticSummary.step("Accounts", "SyncAccounts");
                                        var accountsOk = syncAccounts(username, password, lastDatamodelSyncTime, lastDatamodelUpdateTime);
                                        // The account failure is recorded in the diagnostics, but
                                        // pending balances are still recalculated below.
                                        if (!accountsOk)
                                        {
                                            diagnosticSummary.fail("AccountSyncFailed");
                                        }
                                        if (accountsOk)
                                        {
                                            diagnosticSummary.step("ReferencePairs", "FlushReferencePairs");
                                            // Reference pairs are flushed only after accounts
                                            // synced, and a failed flush shows the failure dialog
                                            // and counts as an account failure.
                                            accountsOk = syncInformation.ReferencePairs.Flush();
                                            if (!accountsOk)
                                            {
                                                showReferencePairFailure(!alwaysSync);
                                                diagnosticShown = !alwaysSync;
                                            }
                                        }
                                        diagnosticSummary.step("Balances", "RecalculatePendingBalances");
                                        // Runs whether or not accounts succeeded, so balances
                                        // marked pending during this pass are recomputed in either
                                        // case.
                                        var balancesRecalculated = recalculatePendingBalances(username, password);
                                        if (accountsOk && balancesRecalculated)
                                        {
                                            retVal = true;
                                            if (ConstantSettings.logging == true)
                                            {
                                                WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, this.GetType().Name.ToString(), "Check Balances");
                                            }
                                            diagnosticSummary.step("Balances", "SyncBalances");
                                            if (retVal && syncBalances(username, password, lastDatamodelSyncTime, lastDatamodelUpdateTime) == true)
                                            {
                                                retVal = true;
                                                if (ConstantSettings.logging == true)
                                                {
                                                    WeltatroLogManager.getInstance().log(WeltatroLogLevels.Info, this.GetType().Name.ToString(), "Finish Sync");
                                                }
                                                //Balance-Error Check                                       
                                                formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("finishsync"), 100); //100%                                

                                                // May show dialogs itself; diagnosticShown reports
                                                // whether the user has already seen a message, so
                                                // the generic failure popup is not shown as well.
                                                retVal = finishBalanceCheck(username, password, lastDatamodelSyncTime, lastDatamodelUpdateTime, out diagnosticShown, diagnosticSummary);

                                                // The timestamp is written only when balances are
                                                // verified and no reference review was deferred. The
                                                // local sync time is stored only after the server
                                                // accepts the same value, keeping both in step.
                                                if (retVal && !syncInformation.ReferencePairs.ReviewDeferred)
                                                {
                                                    DateTime localSyncTime = DateTime.UtcNow;
                                                    diagnosticSummary.step("Finalize", "SetSyncDateTime");
                                                    MmbmSyncService.Result res = syncWebserviceWrapper.setLastUpdateDateTime(username, password, localSyncTime);
                                                    retVal = res.success;
                                                    if (retVal == true)
                                                    {
                                                        datamodel.setLastSyncDateTime(localSyncTime);
                                                    }
                                                    else
                                                    {
                                                        this.logSyncError(username, password, _FIN_REMOTE_SYNC_ERROR, "N/A");
                                                    }
                                                }
                                                if (mainForm != null)
                                                {
                                                    diagnosticSummary.step("Finalize", "RefreshModel");
                                                    datamodel.reloadBasicDataFromDatasource();
                                                    mainForm.updateAllControlsAfterSync();
                                                }
                                            }
                                            else
                                            {
                                                retVal = false;
                                                this.logSyncError(username, password, _BALANCE_SYNC_ERROR, "N/A");
                                            }
                                        }
                                        else
                                        {
                                            retVal = false;
                                            // The error code depends on which part failed:
                                            // accounts or reference pairs when accountsOk is
                                            // false, otherwise the balance recalculation.
                                            this.logSyncError(username, password, accountsOk ? _BALANCE_SYNC_ERROR : _ACCOUNT_SYNC_ERROR, "N/A");
                                        }
                                    }
                                    else
                                    {
                                        retVal = false;
                                        this.logSyncError(username, password, _PROPERTIES_SYNC_ERROR, "N/A");
                                    }
                                }
                                else
                                {
                                    retVal = false;
                                    this.logSyncError(username, password, _PARAMETER_SYNC_ERROR, "N/A");
                                }
                            }
                            else
                            {
                                retVal = false;
                                this.logSyncError(username, password, _DELETED_OBJS_SYNC_ERROR, "N/A");
                            }

                        }
                        else
                        {
                            // Short path: no data transfer, but balances are still compared and
                            // repaired if needed.
                            formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("finishsync"), 100); //100% 
                            retVal = finishBalanceCheck(username, password, lastDatamodelSyncTime, lastDatamodelUpdateTime, out diagnosticShown, diagnosticSummary);

                            // A new timestamp is pushed here only if this pass changed something:
                            // duplicate IDs repaired during balance repair, or the reference mode
                            // setting synced.
                            if (retVal &&
                                !syncInformation.ReferencePairs.ReviewDeferred &&
                                ((duplicateIdsRepaired || referenceModeSyncRequired)))
                            {
                                DateTime localSyncTime = DateTime.UtcNow;
                                diagnosticSummary.step("Finalize", "SetSyncDateTime");
                                retVal = syncWebserviceWrapper.setLastUpdateDateTime(username, password, localSyncTime).success;
                                if (retVal == true)
                                {
                                    datamodel.setLastSyncDateTime(localSyncTime);
                                }
                                else
                                {
                                    this.logSyncError(username, password, _FIN_REMOTE_SYNC_ERROR, "N/A");
                                }
                            }
                            if (mainForm != null)
                            {
                                diagnosticSummary.step("Finalize", "RefreshModel");
                                datamodel.reloadBasicDataFromDatasource();
                                mainForm.updateAllControlsAfterSync();
                            }

                        }

                        // Reference-pair completion is committed only for a successful pass.
                        if (retVal)
                        {
                            syncInformation.ReferencePairs.CompleteSuccessfulSync();
                        }
                        formProgressBar.reset();
                        syncRunning = false;
                        // The warning log goes out before the result log, and syncResultLogged
                        // stops the catch blocks from logging the same pass a second time.
                        logReferenceWarning(username, password, diagnosticSummary, retVal ? "successful" : "failed");
                        syncResultLogged = true;
                        if (retVal)
                        {
                            logSyncSuccess(username, password);
                        }
                        else
                        {
                            this.logSyncError(username, password, _SYNC_NOT_SUCCESSFUL, diagnosticSummary.toLogMessage("sync not successful"));
                        }
                        // Navigation requested in the diagnostics dialog runs only now, after
                        // progress has been reset and results logged.
                        openPendingDiagnosticMonth();
                        if (alwaysSync)
                        {
                            // 300000 / 500 = 600 ms per step. Each step rereads the form's
                            // always-sync setting and stops when it is off or the form is gone;
                            // the value written to alwaysSync also ends the do-while.
                            var sleepStep = threadSleepTime / 500;
                            for (var step = 0; step < 500; step++)
                            {
                                alwaysSync = mainForm != null && mainForm.IsDisposed != true && mainForm.objParameter.mmbmAlwaysSync;
                                if (!alwaysSync)
                                {
                                    break;
                                }
                                Thread.Sleep(sleepStep);
                            } //sleep to avoid overload                        

                        }
                        else
                        {
                            // Queued on the UI thread without waiting. A deferred reference state
                            // shows its dialog first, success shows a message chosen by the kind
                            // of deferral, and failure shows a warning only if no diagnostic
                            // dialog was already displayed.
                            UiInvoke(() =>
                            {
                                if (syncInformation.ReferencePairs != null && syncInformation.ReferencePairs.StateDeferred)
                                {
                                    using (var form = createReferenceDeferredDialog(
                                        retVal, syncInformation.ReferencePairs.DeferredStateIssues))
                                    {
                                        form.ShowDialog(mainForm);
                                    }
                                }
                                else if (retVal)
                                {
                                    MessageBox.Show(mainForm, SOLVARA.Languages.Dictionary.getWord(
                                        syncInformation.ReferencePairs != null && syncInformation.ReferencePairs.ReviewDeferred
                                            ? syncInformation.ReferencePairs.ReadDeferred
                                                ? "refpair_readDeferredComplete"
                                                : syncInformation.ReferencePairs.ModeDeferred
                                                    ? "refpair_modeDeferredComplete"
                                                    : "refpair_reviewDeferredComplete"
                                            : "syncsuccessful"),
                                        SOLVARA.Languages.Dictionary.getWord("information"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                else if (!diagnosticShown)
                                {
                                    MessageBox.Show(mainForm, SOLVARA.Languages.Dictionary.getWord("syncfailed"),
                                        SOLVARA.Languages.Dictionary.getWord("information"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }); //popup
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // Closes the progress form, clears the running flags and logs the pass
                        // once. The runtime raises ThreadAbortException again at the end of this
                        // catch, so the loop ends.
                        mainForm?.closeStopWorkingProgressBarForm();
                        syncRunning = false;
                        syncStatusManager.SyncInProgress = false;
                        if (!syncResultLogged)
                        {
                            logReferenceWarning(username, password, diagnosticSummary, "aborted");
                            this.logSyncError(username, password, _SYNC_NOT_SUCCESSFUL, diagnosticSummary.toLogMessage("sync aborted"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unexpected errors are logged locally and remotely. In always-sync mode
                        // the same interruptible wait follows, and then the loop tries another
                        // pass.
                        mainForm?.closeStopWorkingProgressBarForm();
                        syncRunning = false;
                        syncStatusManager.SyncInProgress = false;
                        diagnosticSummary.fail("UnexpectedException");
                        exceptionHandler.logException("An error occured when startSync(): " + ex.ToString());
                        if (!syncResultLogged)
                        {
                            logReferenceWarning(username, password, diagnosticSummary, "failed");
                            this.logSyncError(username, password, _SYNC_NOT_SUCCESSFUL, diagnosticSummary.toLogMessage("sync not successful"));
                        }
                        if (alwaysSync)
                        {
                            var sleepStep = threadSleepTime / 500;
                            for (var step = 0; step < 500; step++)
                            {
                                alwaysSync = mainForm != null && mainForm.IsDisposed != true && mainForm.objParameter.mmbmAlwaysSync;
                                if (!alwaysSync)
                                {
                                    break;
                                }
                                Thread.Sleep(sleepStep);
                            } //sleep to avoid overload
                        }
                    }

                }
                while (alwaysSync);
            }
            // Reached after the loop ends, and also when credential validation failed.
            syncStatusManager.SyncInProgress = false;
        }

        /// <summary>
        /// Recalculates each account once; IDs are deduplicated ignoring case, so ["A", "a", "B"]
        /// recalculates two accounts. A failure is remembered and the remaining accounts are still
        /// processed.
        /// </summary>
        private bool recalculateBalances(IEnumerable<string> accountIds, string username, string password)
        {
            var recalculationSuccess = true;
            foreach (var accountId in accountIds.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                // The entity is built with a minimum date and empty fingerprint and name, serving
                // only as a handle for recalculate.
                var localBalanceEntity = new BalanceEntity(accountId, DateTime.MinValue, string.Empty, string.Empty, SyncOriginType.Datamodel, datamodel, username, password, mainForm);
                if (!localBalanceEntity.recalculate(syncInformation))
                {
                    recalculationSuccess = false;
                }
            }
            return recalculationSuccess;
        }

        /// <summary>
        /// Recalculates the accounts that earlier steps marked in syncInformation as needing a
        /// balance recalculation.
        /// </summary>
        private bool recalculatePendingBalances(string username, string password)
        {
            return recalculateBalances(syncInformation.getPendingBalanceAccounts(), username, password);
        }

        /// <summary>
        /// Escalates until balances match: a reference-pair full audit with recalculation, then
        /// recalculation of the mismatched accounts, then an entry repair the user approves, and
        /// finally the diagnostics dialog. It returns true only when a comparison succeeds after
        /// every attempted step has succeeded; diagnosticShown tells the caller whether the user
        /// already saw a dialog.
        /// </summary>
        private bool finishBalanceCheck(string username, string password, DateTime lastSync, DateTime lastUpdate, out bool diagnosticShown, SyncDiagnosticSummary diagnosticSummary)
        {
            diagnosticShown = false;
            diagnosticSummary.step("Balances", "CompareBalances");
            var balanceCheck = checkBalanceEqualityWithFeedback(username, password, lastSync, lastUpdate);
            if (balanceCheck.Success)
            {
                return true;
            }
            // Without a list of mismatched accounts nothing can be repaired, so the check fails at
            // once.
            var accountIds = balanceCheck.ResObject as List<string> ?? new List<string>();
            if (accountIds.Count == 0)
            {
                diagnosticSummary.fail("BalanceCheckFailed");
                return false;
            }
            // InProgress is the marker checked near the end to tell "differences remain" apart
            // from an explicit failure or decline.
            diagnosticSummary.repair(SyncDiagnosticSummary.Repair.InProgress);

            // Stage one: a full reference-pair audit, because mismatched balances can come from
            // unsynced pair partners.
            if (syncInformation.ReferencePairs != null)
            {
                diagnosticSummary.step("ReferencePairs", "AuditReferencePairs");
                syncInformation.ReferencePairs.RequireFullAudit();
                if (!syncInformation.ReferencePairs.Flush())
                {
                    diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Failed);
                    showReferencePairFailure(referencePairInteractive);
                    diagnosticShown = referencePairInteractive;
                    return false;
                }
                diagnosticSummary.step("Balances", "RecalculatePendingBalances");
                if (!recalculatePendingBalances(username, password))
                {
                    diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Failed);
                    diagnosticSummary.fail("RecalculationFailed");
                    return false;
                }
                diagnosticSummary.step("Balances", "CompareBalances");
                balanceCheck = checkBalanceEqualityWithFeedback(username, password, lastSync, lastUpdate);
                if (balanceCheck.Success)
                {
                    diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Verified);
                    return true;
                }
                // If the new comparison returns no account list, the previous list is kept for the
                // next stage.
                accountIds = balanceCheck.ResObject as List<string> ?? accountIds;
            }

            // Stage two: direct recalculation of the mismatched accounts. A failure is recorded,
            // but the comparison still runs.
            diagnosticSummary.step("Balances", "RecalculateBalances");
            var recalculationSuccess = recalculateBalances(accountIds, username, password);
            if (!recalculationSuccess)
            {
                diagnosticSummary.fail("RecalculationFailed");
                diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Failed);
            }
            diagnosticSummary.step("Balances", "CompareBalances");
            balanceCheck = checkBalanceEqualityWithFeedback(username, password, lastSync, lastUpdate);
            if (balanceCheck.Success)
            {
                diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Verified);
                // Matching balances still report false if any recalculation failed.
                return recalculationSuccess;
            }
            accountIds = balanceCheck.ResObject as List<string> ?? accountIds;

            diagnosticSummary.step("EntryRepair", "CollectEntryDifferences");
            // Stage three: collects entries that exist on only one side, over the last 12 months
            // plus the current one.
            var allBundles = CollectEntryDiffBundles(accountIds, username, password, lastSync, lastUpdate, 12);
            var entryDiffInfo = BuildEntryAccountDiffInfoFromBundles(allBundles);
            // The user is asked only when at least one account has one-sided entries; otherwise
            // control falls through to the diagnostics.
            if (!string.IsNullOrEmpty(entryDiffInfo))
            {
                var msg = SOLVARA.Languages.Dictionary.getWord("unequalbalancesinfo1") + balanceCheck.Msg
                          + "\n\n" + entryDiffInfo
                          + "\n\n" + SOLVARA.Languages.Dictionary.getWord("autoFixEntries");

                // Asked synchronously on the UI thread, so the repair waits for the answer.
                var dr = UiInvokeSync(() => MessageBox.Show(
                    mainForm,
                    msg,
                    SOLVARA.Languages.Dictionary.getWord("attention"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question));

                if (dr == DialogResult.Yes)
                {
                    diagnosticSummary.step("EntryRepair", "RepairEntryDifferences");
                    var fixOk = AutoFixEntryDifferences(allBundles, username, password);
                    if (!fixOk)
                    {
                        diagnosticSummary.fail("EntryRepairFailed");
                        diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Failed);
                    }
                    
                    diagnosticSummary.step("Balances", "CompareBalances");
                    balanceCheck = checkBalanceEqualityWithFeedback(username, password, lastSync, lastUpdate);
                    if (balanceCheck.Success)
                    {
                        diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Verified);
                        // Success requires the comparison to pass and both the entry repair and
                        // the earlier recalculation to have succeeded.
                        return fixOk && recalculationSuccess;
                    }

                    accountIds = balanceCheck.ResObject as List<string> ?? accountIds;
                }
                else
                {
                    diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Declined);
                }
            }

            // Uses the latest comparison result, not accountIds. No remaining list marks the check
            // as failed, and a list with a repair still in progress marks differences as
            // remaining.
            var remainingAccounts = balanceCheck.ResObject as List<string>;
            if (remainingAccounts == null || remainingAccounts.Count == 0)
            {
                diagnosticSummary.repair(SyncDiagnosticSummary.Repair.Failed);
                diagnosticSummary.fail("Balances", "CompareBalances", "BalanceCheckFailed");
            }
            else if (diagnosticSummary.RepairResult == SyncDiagnosticSummary.Repair.InProgress)
            {
                diagnosticSummary.repair(SyncDiagnosticSummary.Repair.DifferencesRemain);
            }
            // Every path that reaches here records a balance mismatch, whatever repair status was
            // set above.
            diagnosticSummary.fail("Balances", "CompareBalances", "BalanceMismatch");

            // Without accounts there is nothing to diagnose, so no dialog opens.
            if (accountIds.Count == 0)
            {
                return false;
            }

            diagnosticSummary.markStarted();
            // Opens the diagnostics dialog modally. Its worker compares local and remote data for
            // the mismatched accounts, using the remote end months and names captured by the last
            // comparison. A chosen month is only stored, so navigation happens after the sync
            // ends.
            UiInvokeSync(() =>
                {
                    var page = mainForm?.styleColors;
                    using (var diagnosticForm = new UserInterface.Synchronize.SyncDiagnosticsForm((cancel, progress) =>
                    {
                        var controller = new SyncDiagnosticsController(new SyncDiagnosticLocalSource(datamodel, cancel), syncWebserviceWrapper, null, 1000);
                        return controller.runDiagnostics(accountIds, username, password, diagnosticRemoteEndMonths, cancel, progress, diagnosticRemoteNames);
                    }, page, mainForm?.styleNumber ?? 0, mainForm?.Icon, id =>
                        mainForm != null && datamodel.getAccountFromAccountList(id) != null))
                    {
                        diagnosticForm.ShowDialog(mainForm);
                        diagnosticSummary.setReport(diagnosticForm.Report);
                        var target = diagnosticForm.NavigationTarget;
                        if (target != null && mainForm != null)
                        {
                            pendingDiagnosticNavigation = () => mainForm.openSyncDiagnosticMonth(target.Item1, target.Item2);
                        }
                    }
                    return true;
                });
            // Reports that the user already saw a dialog, so startSync skips the generic failure
            // popup.
            diagnosticShown = true;
            return false;
        }

        /// <summary>
        /// Takes and clears the stored navigation before running it, so it runs at most once, on
        /// the UI thread.
        /// </summary>
        private void openPendingDiagnosticMonth()
        {
            var navigate = pendingDiagnosticNavigation;
            pendingDiagnosticNavigation = null;
            if (navigate != null)
            {
                UiInvokeSync(() =>
                    {
                        navigate();
                        return true;
                    });
            }
        }

        // Erstellt ergonomische Datensätze der Abweichungen (pro Konto: remoteOnly / localOnly) für MessageBox und Statistik/Dialog
        private List<EntryDiffBundle> CollectEntryDiffBundles(IEnumerable<string> accountIds, string username, string password, DateTime lastDatamodelSyncTime, DateTime lastDatamodelUpdateTime, int monthsBack = 12)
        {
            // Any exception gives an empty list, which makes finishBalanceCheck skip the repair
            // prompt.
            try
            {
                if (accountIds == null) return new List<EntryDiffBundle>();
                var ids = accountIds.Where(id => !string.IsNullOrWhiteSpace(id)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (ids.Count == 0) return new List<EntryDiffBundle>();

                // The window runs from the first day of the month monthsBack months ago up to, but
                // not including, the first day of next month; the default 12 covers 13 calendar
                // months.
                var now = DateTime.Today;
                var toMonth = new DateTime(now.Year, now.Month, 1);
                var fromMonth = toMonth.AddMonths(-monthsBack);
                var toExclusive = toMonth.AddMonths(1);

                var entitySynchronizer = new EntitySynchronizer(datamodel, mainForm, username, password, lastDatamodelSyncTime, lastDatamodelUpdateTime, syncInformation);
                var bundles = new List<EntryDiffBundle>();

                foreach (var accountId in ids)
                {
                    var bundle = entitySynchronizer.ComputeEntryDiffBundleForAccount(accountId, fromMonth, toExclusive);
                    // Only accounts with one-sided entries are kept, so an empty result means no
                    // entry differences were found.
                    if (bundle.LocalOnlyCount > 0 || bundle.RemoteOnlyCount > 0)
                    {
                        bundles.Add(bundle);
                    }
                }

                return bundles;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("CollectEntryDiffBundles failed: " + ex);
                return new List<EntryDiffBundle>();
            }
        }

        // Rendert aus Bundles eine kompakte, übersetzbare Mehrzeilen-Zusammenfassung pro Konto
        private string BuildEntryAccountDiffInfoFromBundles(IEnumerable<EntryDiffBundle> bundles)
        {
            // Each label falls back to built-in German text when the dictionary returns nothing.
            // An example line is "• Cash: Server +2 Einträge | Lokal +1 Einträge".
            if (bundles == null) return string.Empty;

            // Labels mit Fallback
            var serverLabel = SOLVARA.Languages.Dictionary.getWord("server_label");
            if (string.IsNullOrEmpty(serverLabel)) serverLabel = "Server";
            var localLabel = SOLVARA.Languages.Dictionary.getWord("local_label");
            if (string.IsNullOrEmpty(localLabel)) localLabel = "Lokal";
            var header = SOLVARA.Languages.Dictionary.getWord("entry_diff_header");
            if (string.IsNullOrEmpty(header)) header = "Abweichungen bei Einträgen:";
            var legend = SOLVARA.Languages.Dictionary.getWord("entry_diff_legend");
            var entriesWord = SOLVARA.Languages.Dictionary.getWord("entries_label");
            if (string.IsNullOrEmpty(entriesWord)) entriesWord = "Einträge";

            var lines = new List<string>();
            foreach (var b in bundles)
            {
                var accountName = datamodel?.getAccountNameById(b.AccountId) ?? b.AccountId;
                var parts = new List<string>();
                if (b.RemoteOnlyCount > 0) parts.Add(string.Format("{0} +{1} {2}", serverLabel, b.RemoteOnlyCount, entriesWord));
                if (b.LocalOnlyCount > 0) parts.Add(string.Format("{0} +{1} {2}", localLabel, b.LocalOnlyCount, entriesWord));
                if (parts.Count > 0)
                {
                    lines.Add("• " + accountName + ": " + string.Join(" | ", parts));
                }
            }
            // No lines means no differences worth showing, and the caller then skips the prompt.
            if (lines.Count == 0) return string.Empty;

            var body = string.Join("\n", lines);
            // The legend line appears only when the dictionary provides one.
            if (!string.IsNullOrEmpty(legend)) return header + "\n" + legend + "\n" + body;
            return header + "\n" + body;
        }

        // Behebt einseitige Einträge (aus Bundles) per syncEntity
        private bool AutoFixEntryDifferences(IEnumerable<EntryDiffBundle> bundles, string username, string password)
        {
            // Prepares duplicate-ID repair for the bundled entries first, turning entry data into
            // entry entities through the factory. If that fails, the method stops before any entry
            // is synced.
            var success = true;
            if (bundles == null)
            {
                return false;
            }

            var bundleList = bundles.ToList();
            var duplicateRepair = new DuplicateEntryRepair(
                datamodel.CommonDatasource as MyMicroBalance.Function.IO.Datasource.XmlFilesource,
                new DuplicateEntryRepairRemote(syncWebserviceWrapper, username, password));
            if (!duplicateRepair.Prepare(bundleList, data => {
                var entry = data.ToEntry(datamodel);
                return new EntryEntity(entry.Id, entry.Updated, entry.Fingerprint, entry.getName(), entry.AccountId, SyncOriginType.Datamodel, datamodel, username, password, mainForm);
            }))
            {
                syncInformation.Diagnostics?.fail("EntryRepair", "PrepareDuplicateIds", "DuplicateIdCheckFailed");
                return false;
            }
            // Both accounts of each rewritten duplicate need new balances, because entries may
            // have moved between IDs.
            duplicateIdsRepaired = duplicateRepair.Changes.Count > 0;
            foreach (var change in duplicateRepair.Changes)
            {
                syncInformation.requireBalanceRecalculation(change.Owner.AccountId);
                syncInformation.requireBalanceRecalculation(change.Replacement.AccountId);
            }

            // For each bundle, remote-only entries are synced first, then local-only ones. A
            // failing entity is logged and clears success, and the loop goes on; thread aborts are
            // rethrown.
            foreach (var b in bundleList)
            {
                try
                {
                    UiInvoke(() => formProgressBar.setState("Bereinige Einträge in Konto: " + datamodel.getAccountNameById(b.AccountId), 95));
                    foreach (var se in b.RemoteOnly)
                    {
                        try
                        {
                            if (!se.sync(syncInformation)) { success = false; }
                        }
                        catch (ThreadAbortException) { throw; }
                        catch (Exception exInner)
                        {
                            success = false;
                            exceptionHandler.logException("AutoFix RemoteOnly " + b.AccountId + "/" + se?.Id + " failed: " + exInner);
                        }
                    }

                    foreach (var se in b.LocalOnly)
                    {
                        try
                        {
                            if (!se.sync(syncInformation)) { success = false; }
                        }
                        catch (ThreadAbortException) { throw; }
                        catch (Exception exInner)
                        {
                            success = false;
                            exceptionHandler.logException("AutoFix LocalOnly " + b.AccountId + "/" + se?.Id + " failed: " + exInner);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Closes the progress form before passing the abort on to startSync.
                    UiInvoke(() => mainForm?.closeStopWorkingProgressBarForm());
                    throw;
                }
                catch (Exception ex)
                {
                    success = false;
                    exceptionHandler.logException("AutoFixEntryDifferences bundle " + b.AccountId + " failed: " + ex);
                }
            }

            // The flush, recalculation and verification after syncing all run even if earlier
            // steps failed; each one can clear success.
            if (syncInformation.ReferencePairs != null && !syncInformation.ReferencePairs.Flush())
            {
                success = false;
            }
            if (!recalculatePendingBalances(username, password))
            {
                success = false;
            }
            if (!duplicateRepair.Verify())
            {
                syncInformation.Diagnostics?.fail("EntryRepair", "VerifyDuplicateIds", "VerificationFailed");
                success = false;
            }

            // ViewModel aktualisieren, damit Balances sofort gegen lokale Einträge vergleichen
            datamodel.reloadBasicDataFromDatasource();
            // The UI refresh is queued with UiInvoke and may finish after this method returns; the
            // model itself was reloaded synchronously just before.
            UiInvoke(() => mainForm?.updateAllControlsAfterSync());
            
            return success;
        }

        /// <summary>
        /// Gets or sets the stored flag; startSync does not read it, because its own parameter
        /// controls the loop.
        /// </summary>
        public Boolean AlwaysSync
        {
            get { return alwaysSync; }
            set { alwaysSync = value; }
        }


        /// <summary>
        /// True while a pass is running, between its start and its result handling or exception.
        /// </summary>
        public Boolean SyncRunning
        {
            get { return syncRunning; }
        }

        /// <summary>
        /// Checks the user, password, license key and version with the server. On rejection it
        /// shows the server's message, or a default one if that is empty, and resets the form's
        /// always-sync setting. An exception is logged and yields false, and the progress bar is
        /// reset in every case.
        /// </summary>
        public Boolean validateCredentials(string username, string password, string licensekey, int version)
        {
            Boolean retVal = false;
            try
            {
                formProgressBar.setState(SOLVARA.Languages.Dictionary.getWord("createsecureconnection"), 5); //5%                
                MmbmSyncService.Result res = syncWebserviceWrapper.checkUser(username, password, licensekey, version);
                if (res.success == false)
                {
                    string message = "";
                    if (res.msg.Equals(string.Empty) == false)
                    {
                        message = res.msg.ToString();
                        MessageBox.Show(message, SOLVARA.Languages.Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        message = SOLVARA.Languages.Dictionary.getWord("invalidmmbmcredentials");
                        MessageBox.Show(message, SOLVARA.Languages.Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // Stops repeat mode so a rejected login is not retried every cycle.
                    mainForm.resetAlwaysSync();
                }
                retVal = res.success;

            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when startSync(): " + ex.ToString());
            }
            formProgressBar.reset();
            return retVal;
        }

        /// <summary>
        /// DateTime.Equals compares ticks only and ignores Kind, so a UTC and a local value with
        /// the same ticks count as equal.
        /// </summary>
        private Boolean hasEqualMainDateTime(DateTime lastDatamodelSyncTime, DateTime lastServerSyncTime)
        {
            Boolean retVal = false;
            try
            {
                if (lastDatamodelSyncTime.Equals(lastServerSyncTime) == true)
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when hasEqualMainDateTime(): " + ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Defaults to the current UTC time when the server call fails or reports no success.
        /// </summary>
        private DateTime getLastServerSyncTime(string username, string password)
        {
            DateTime retVal = DateTime.UtcNow;
            try
            {
                MmbmSyncService.Result res = syncWebserviceWrapper.getLastUpdateDateTime(username, password);
                if (res.success == true)
                {
                    retVal = (DateTime)res.resultobject;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getLastServerSyncTime(): " + ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Fire-and-forget success log; the result is ignored and exceptions are only logged
        /// locally.
        /// </summary>
        private void logSyncSuccess(string username, string password)
        {
            try
            {
                MmbmSyncService.Result res = syncWebserviceWrapper.logSuccess(username, password);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when logSyncSuccess(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Sends a remote warning only when the summary produces a message for the given status.
        /// </summary>
        private void logReferenceWarning(string username, string password, SyncDiagnosticSummary summary, string status)
        {
            var message = summary.takeWarningLogMessage(status);
            if (message != null)
            {
                syncWebserviceWrapper.logSyncWarning(username, password, summary.WarningLogCode, message);
            }
        }

        /// <summary>
        /// For specific error codes, records the code in the diagnostic summary and replaces
        /// userMsg with the summary's log message before sending. Exceptions are logged locally and
        /// never reach the sync flow.
        /// </summary>
        private void logSyncError(string username, string password, string internalError, string userMsg)
        {
            try
            {
                if (internalError != _SYNC_NOT_SUCCESSFUL && syncInformation.Diagnostics != null)
                {
                    syncInformation.Diagnostics.fail(internalError);
                    userMsg = syncInformation.Diagnostics.toLogMessage(userMsg);
                }
                MmbmSyncService.Result res = syncWebserviceWrapper.logError(username, password, internalError, userMsg);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when logSyncError(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Each sync wrapper builds a fresh EntitySynchronizer that shares this pass's
        /// syncInformation, and returns false when an exception is thrown.
        /// </summary>
        private Boolean syncParameter(string username, string password, DateTime lastSync, DateTime lastUpdate)
        {
            Boolean retVal = false;
            try
            {
                EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, mainForm, username, password, lastSync, lastUpdate, syncInformation);
                // Syncs the Settings entity type.
                retVal = entitySynchronizer.sync(SyncEntityType.Settings);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when syncProperties(): " + ex.ToString());
            }
            return retVal;
        }

        private Boolean syncProperties(string username, string password, DateTime lastSync, DateTime lastUpdate)
        {
            Boolean retVal = false;
            try
            {                
                EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, mainForm, username, password, lastSync, lastUpdate, syncInformation);
                // Syncs the Property entity type.
                retVal = entitySynchronizer.sync(SyncEntityType.Property);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when syncProperties(): " + ex.ToString());
            }
            return retVal;
        }

        private Boolean syncAccounts(string username, string password, DateTime lastSync, DateTime lastUpdate)
        {
            Boolean retVal = false;
            try
            {

                EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, mainForm, username, password, lastSync, lastUpdate, syncInformation);
                // A ThreadAbortException is caught here, but the runtime raises it again at the
                // end of the catch, so control still reaches startSync's abort handler.
                retVal = entitySynchronizer.sync(SyncEntityType.Account);

            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when syncAccounts(): " + ex.ToString());
            }
            return retVal;
        }

        private Boolean syncBalances(string username, string password, DateTime lastSync, DateTime lastUpdate)
        {
            Boolean retVal = false;
            try
            {

                EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, mainForm, username, password, lastSync, lastUpdate, syncInformation);
                // Syncs the Balance entity type, with the same abort and exception handling as
                // syncAccounts.
                retVal = entitySynchronizer.sync(SyncEntityType.Balance);

            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when syncAccounts(): " + ex.ToString());
            }
            return retVal;
        }

        //Compare Balances
        private Boolean checkBalanceEquality(string username, string password, DateTime lastSync, DateTime lastUpdate)
        {
            // Bool-only comparison; it gives no list of mismatched accounts and does not update
            // the diagnostic captures.
            Boolean retVal = false;
            try
            {
                EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, mainForm, username, password, lastSync, lastUpdate, syncInformation);
                retVal = entitySynchronizer.checkBalanceEquality();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checkBalanceEquality(): " + ex.ToString());
            }
            return retVal;
        }

        //Compare Balances with Feedback
        private ResultObject checkBalanceEqualityWithFeedback(string username, string password, DateTime lastSync, DateTime lastUpdate)
        {
            // If the synchronizer throws, the freshly constructed ResultObject is returned and the
            // diagnostic captures keep their earlier values.
            ResultObject retVal = new ResultObject();
            try
            {
                EntitySynchronizer entitySynchronizer = new EntitySynchronizer(datamodel, mainForm, username, password, lastSync, lastUpdate, syncInformation);
                retVal = entitySynchronizer.checkBalanceEqualityWithFeedback();
                // Stores the remote data from this comparison for the diagnostics dialog that
                // finishBalanceCheck may open.
                diagnosticRemoteEndMonths = entitySynchronizer.RemoteBalanceEndMonths;
                diagnosticRemoteNames = entitySynchronizer.RemoteBalanceNames;
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checkBalanceEqualityWithFeedback(): " + ex.ToString());
            }
            return retVal;
        }

    }
}
