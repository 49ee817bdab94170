/*
 * Turns a sync diagnostic report, which compares the PC (local) and server (remote) copies of
 * accounts, months and entries, into localized text for the diagnostic screen and a full
 * plain-text report. All visible wording comes from the Dictionary through word. The report method
 * walks accounts, then months, then entry differences, reusing appendMetric, entryDetails,
 * missingOccurrence and buildHint for each level. Hint is the screen's entry point into the same
 * hint logic. The class holds no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MyMicroBalance.Function.Synchronize;
using MyMicroBalance.MmbmSyncService;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Synchronize
{
	internal static class SyncDiagnosticText
	{
		/// <summary>
		/// Every key gets the "syncdiag_" prefix, so callers pass bare keys such as "guidePartial"
		/// or an error code.
		/// </summary>
		internal static string word(string key) => Dictionary.getWord("syncdiag_" + key);

		/// <summary>
		/// The screen variant always passes includePartial as true. The report passes false because
		/// it prints the partial notice once in its header.
		/// </summary>
		internal static string hint(SyncDiagnosticReport report, SyncDiagnosticAccount account, SyncDiagnosticMonth month, SyncDiagnosticEntryDifference entry) =>
			buildHint(report, account, month, entry, true);

		/// <summary>
		/// Picks the most specific case in this order: entry, no month, incomplete month,
		/// carry-only month, month without entry differences, then months with differences. Lines
		/// are joined with a blank line between them.
		/// </summary>
		private static string buildHint(SyncDiagnosticReport report, SyncDiagnosticAccount account, SyncDiagnosticMonth month,
			SyncDiagnosticEntryDifference entry, bool includePartial)
		{
			var lines = new List<string>();
			// A null report returns only the waiting text, and nothing else is checked.
			if (report == null) return word("guideWaiting");
			// && binds tighter than ||, so the notice appears when the run was cancelled or hit
			// its limit, or when the given account is incomplete.
			if (includePartial && (report.Cancelled || report.LimitReached || account != null && !account.Complete)) lines.Add(word("guidePartial"));
			// With no account selected, the result is the partial line (if any) followed by the
			// select prompt.
			if (account == null) return string.Join(Environment.NewLine, lines.Concat(new[] { word("guideSelect") }));
			if (entry != null)
			{
				// Adds one line per set flag, in ascending enum value order, using the key "guide"
				// plus the flag name, e.g. Amount gives "guideAmount".
				foreach (SyncDiagnosticDifference flag in Enum.GetValues(typeof(SyncDiagnosticDifference)))
					if (flag != SyncDiagnosticDifference.None && entry.Difference.HasFlag(flag))
					{
						string line = word("guide" + flag);
						// The LocalOnly text is replaced when the server listed this local entry's
						// id as not found, which separates a missing entry from a missing
						// occurrence.
						if (flag == SyncDiagnosticDifference.LocalOnly && entry.Local != null && account.RemoteEntriesNotFound.Contains(entry.Local.EntryId))
							line = word("guideLocalNotFound");
						if (flag == SyncDiagnosticDifference.RemoteOnly && entry.Remote != null && account.LocalEntriesNotFound.Contains(entry.Remote.EntryId))
							line = word("guideRemoteNotFound");
						// The Side and Amount texts are format strings with {0} for the PC and {1}
						// for the server. A null Amount side formats as an empty string.
						if (flag == SyncDiagnosticDifference.Side) line = string.Format(line, side(entry.Local), side(entry.Remote));
						if (flag == SyncDiagnosticDifference.Amount)
							line = string.Format(line, entry.Local?.Amount.ToString("N2"), entry.Remote?.Amount.ToString("N2"));
						lines.Add(line);
					}
				// A transfer reference on either side is mentioned even when the Transfer flag is
				// not set. Distinct below drops a repeated line.
				if (!entry.Difference.HasFlag(SyncDiagnosticDifference.Transfer) && (hasReference(entry.Local) || hasReference(entry.Remote)))
					lines.Add(word("guideTransfer"));
			}
			else if (month == null)
			{
				// A complete account gets guideNoMonth. An incomplete one gets the partial line
				// only when includePartial is true, so the report adds nothing here.
				if (account.Complete || includePartial) lines.Add(word(account.Complete ? "guideNoMonth" : "guidePartial"));
			}
			else if (!month.EntriesComplete)
			{
				if (includePartial) lines.Add(word("guidePartial"));
			}
			else if (month.CarryOnly)
				lines.Add(word("guideCarry"));
			else if (month.Entries.Count == 0)
				lines.Add(word("guideBalances"));
			else
			{
				// Collects entries that exist only on the PC and whose id the server reported as
				// not found in the account.
				List<SyncDiagnosticEntryDifference> missing = month.Entries.Where(e =>
					e.Local != null && e.Remote == null && account.RemoteEntriesNotFound.Contains(e.Local.EntryId)).ToList();
				if (missing.Count > 0)
					lines.Add(string.Format(word(missing.Count == 1 ? "oneMissingEntry" : "missingEntries"), missing.Count,
						string.Join(", ", missing.Select(e => e.Local.Name + " (" + side(e.Local) + ", " + e.Local.Amount.ToString("N2") + ")"))));
				else
					lines.Add(word("guideSelectEntry"));
			}
			// Distinct removes repeats, e.g. the partial line added both at the start and for an
			// incomplete month.
			return string.Join(Environment.NewLine + Environment.NewLine, lines.Distinct());
		}

		/// <summary>
		/// Writes four numbered steps, each a title plus its text and followed by a blank line,
		/// then the optional recreate section, and finally the contact line.
		/// </summary>
		internal static string instructions(bool includeRecreate)
		{
			var text = new StringBuilder();
			for (int i = 1; i <= 4; i++) text.AppendLine($"{i}. {word("step" + i + "title")} {word("step" + i)}").AppendLine();
			if (includeRecreate) text.AppendLine($"{word("recreateTitle")} {word("recreate")}");
			text.AppendLine().AppendLine(word("contact"));
			return text.ToString();
		}

		/// <summary>
		/// Priority is cancelled, then limit reached, then finished. All returns true on an empty
		/// account list, so no accounts reads as finished.
		/// </summary>
		internal static string status(SyncDiagnosticReport report) =>
			word(report.Cancelled ? "Cancelled" : report.LimitReached ? "LimitReached" : report.Accounts.All(a => a.Complete) ? "finished" : "partial");

		/// <summary>
		/// Builds a short row label naming which metrics differ. A month row missing on either side
		/// gives missingrow. Entry counts are compared exactly.
		/// </summary>
		internal static string monthSummary(SyncDiagnosticMonth month)
		{
			if (month.Local == null || month.Remote == null) return word("missingrow");
			var parts = new List<string>();
			if (!SyncDiagnosticsController.sameAmount(month.Local.TotalIncome, month.Remote.TotalIncome)) parts.Add(word("income"));
			if (!SyncDiagnosticsController.sameAmount(month.Local.TotalExpenditures, month.Remote.TotalExpenditures)) parts.Add(word("expenses"));
			if (month.Local.NumberOfIncomeEntries != month.Remote.NumberOfIncomeEntries || month.Local.NumberOfExpenditureEntries != month.Remote.NumberOfExpenditureEntries) parts.Add(word("bookingCount"));
			// A balance mismatch is labelled carriedStatus for carry-only months.
			if (!SyncDiagnosticsController.sameAmount(month.Local.OpeningBalance, month.Remote.OpeningBalance) ||
				!SyncDiagnosticsController.sameAmount(month.Local.ClosingBalance, month.Remote.ClosingBalance)) parts.Add(word(month.CarryOnly ? "carriedStatus" : "balanceSummary"));
			// When no metric differs, the label is "activity".
			return parts.Count > 0 ? string.Join(", ", parts) : word("activity");
		}

		/// <summary>
		/// Builds the detail pane text. With month null, only the header, period, earlier-months
		/// note and account errors are written.
		/// </summary>
		internal static string monthDetails(SyncDiagnosticAccount account, SyncDiagnosticMonth month)
		{
			var text = new StringBuilder();
			// "Y" prints the month and year in the current culture's pattern.
			text.AppendLine(account.Name + (month == null ? "" : " | " + month.Month.ToString("Y")));
			text.AppendLine(word("snapshot")); text.AppendLine(word("period") + ": " + period(account));
			if (account.EarlierMonthsNotChecked) text.AppendLine(word("earlier"));
			foreach (string code in account.Errors) text.AppendLine(error(code));
			if (month != null)
			{
				text.AppendLine().AppendLine(word("metric") + " | " + word("pc") + " | " + word("server") + " | " + word("difference"));
				appendMetric(text, "income", month.Local?.TotalIncome, month.Remote?.TotalIncome);
				appendMetric(text, "expenses", month.Local?.TotalExpenditures, month.Remote?.TotalExpenditures);
				appendMetric(text, "incomecount", month.Local?.NumberOfIncomeEntries, month.Remote?.NumberOfIncomeEntries, true);
				appendMetric(text, "expensecount", month.Local?.NumberOfExpenditureEntries, month.Remote?.NumberOfExpenditureEntries, true);
				appendMetric(text, "opening", month.Local?.OpeningBalance, month.Remote?.OpeningBalance);
				appendMetric(text, "closing", month.Local?.ClosingBalance, month.Remote?.ClosingBalance);
				if (month.ErrorCode != null) text.AppendLine(error(month.ErrorCode));
			}
			return text.ToString();
		}

		/// <summary>
		/// The header is followed by one section per account. Within it come sorted months with
		/// metric tables and hints, then each entry's PC and server rows, details and hint, then
		/// the detail errors, and finally the closing guidance.
		/// </summary>
		internal static string report(SyncDiagnosticReport report)
		{
			var text = new StringBuilder(); text.AppendLine(word("title"));
			// Times are written in the "u" universal sortable form.
			text.AppendLine(word("reportTime") + ": " + report.FinishedAtUtc.ToUniversalTime().ToString("u")); text.AppendLine(status(report));
			text.AppendLine(word("intro")); text.AppendLine(word("snapshot")); text.AppendLine(word("privacy"));
			// The partial notice is printed once here, which is why every buildHint call below
			// passes false.
			if (report.Cancelled || report.LimitReached || report.Accounts.Any(a => !a.Complete)) text.AppendLine(word("guidePartial"));
			foreach (SyncDiagnosticAccount account in report.Accounts)
			{
				text.AppendLine().AppendLine(word("account") + ": " + account.Name + " (" + account.Id + ")");
				text.AppendLine(word("period") + ": " + period(account)); text.AppendLine(word(account.Complete ? "finished" : "partial"));
				if (account.EarlierMonthsNotChecked) text.AppendLine(word("earlier"));
				foreach (DateTime time in account.ReadTimesUtc) text.AppendLine(word("serverRead") + ": " + time.ToUniversalTime().ToString("u"));
				foreach (string code in account.Errors) text.AppendLine(error(code));
				// An account without months still gets a hint, which is guideNoMonth when complete
				// and empty otherwise.
				if (account.Months.Count == 0) text.AppendLine(buildHint(report, account, null, null, false));
				foreach (SyncDiagnosticMonth month in account.Months.OrderBy(m => m.Month))
				{
					text.AppendLine().AppendLine(word("month") + ": " + month.Month.ToString("Y"));
					text.AppendLine(word("metric") + " | " + word("pc") + " | " + word("server") + " | " + word("difference"));
					appendMetric(text, "income", month.Local?.TotalIncome, month.Remote?.TotalIncome);
					appendMetric(text, "expenses", month.Local?.TotalExpenditures, month.Remote?.TotalExpenditures);
					appendMetric(text, "incomecount", month.Local?.NumberOfIncomeEntries, month.Remote?.NumberOfIncomeEntries, true);
					appendMetric(text, "expensecount", month.Local?.NumberOfExpenditureEntries, month.Remote?.NumberOfExpenditureEntries, true);
					appendMetric(text, "opening", month.Local?.OpeningBalance, month.Remote?.OpeningBalance);
					appendMetric(text, "closing", month.Local?.ClosingBalance, month.Remote?.ClosingBalance);
					if (month.ErrorCode != null) text.AppendLine(error(month.ErrorCode));
					text.AppendLine(buildHint(report, account, month, null, false));
					foreach (SyncDiagnosticEntryDifference item in month.Entries)
					{
						text.AppendLine();
						// Writes a PC row and then a server row. A missing side is explained by
						// missingOccurrence, with online set to true for the server row.
						foreach (Tuple<string,SyncEntryOccurrenceData> column in new[]{Tuple.Create("pc",item.Local), Tuple.Create("server",item.Remote)})
						{
							SyncEntryOccurrenceData value = column.Item2;
							text.AppendLine(word(column.Item1) + ": " + (value == null ? missingOccurrence(account, item, column.Item1 == "server") : calendarDate(value.OccurrenceDate) + " | " + value.Name + " | " + side(value) + " | " + value.Amount.ToString("N2") + " | " + word("id") + ": " + value.EntryId + " | " + word("categoryId") + ": " + value.CategoryId));
						}
						text.AppendLine(entryDetails(account, item));
						text.AppendLine(buildHint(report, account, month, item, false));
					}
				}
				// Every detail error is listed here by id, so an id already shown through
				// entryDetails can appear twice.
				foreach (KeyValuePair<string,string> pair in account.DetailErrors)
					text.AppendLine(word("id") + ": " + pair.Key + " - " + error(pair.Value));
			}
			text.AppendLine().AppendLine(word("guideTitle"));
			// Steps are printed only when the run completed and some complete month has entry
			// differences. The recreate section is included only when no account has not-found
			// ids. In every other case only the contact line is printed.
			if (!report.Cancelled && !report.LimitReached && report.Accounts.All(a => a.Complete))
			{
				if (report.Accounts.Any(a => a.Months.Any(m => m.EntriesComplete && m.Entries.Count > 0)))
					text.Append(instructions(!report.Accounts.Any(a => a.LocalEntriesNotFound.Count > 0 || a.RemoteEntriesNotFound.Count > 0)));
				else text.AppendLine(word("contact"));
			}
			else text.AppendLine(word("contact"));
			return text.ToString();
		}

		/// <summary>
		/// Count rows use N0 and amounts use N2. The difference is pc minus server. A null side
		/// makes the lifted subtraction null and prints Unavailable, e.g. 120.5 and 100 give
		/// "20.50".
		/// </summary>
		private static void appendMetric(StringBuilder text, string name, double? pc, double? server, bool count = false)
		{
			string format = count ? "N0" : "N2";
			text.AppendLine(word(name) + " | " + (pc?.ToString(format) ?? word("Unavailable")) + " | " + (server?.ToString(format) ?? word("Unavailable")) +
				" | " + ((pc - server)?.ToString(format) ?? word("Unavailable")));
		}

		/// <summary>
		/// DateTime.MinValue on either bound means the period is unknown.
		/// </summary>
		internal static string period(SyncDiagnosticAccount account) =>
			account.FromMonth == DateTime.MinValue || account.ToMonth == DateTime.MinValue ? word("Unavailable") :
			account.FromMonth.ToString("Y") + " - " + account.ToMonth.ToString("Y");

		internal static string entryDetails(SyncDiagnosticAccount account, SyncDiagnosticEntryDifference item)
		{
			var text = new StringBuilder();
			// Requires at least one side to be non-null. The id is shared by both sides and keys
			// both detail dictionaries.
			string id = (item.Local ?? item.Remote).EntryId;
			text.AppendLine(word("id") + ": " + id);
			// When an id is absent, TryGetValue leaves the detail null, and appendDetail then
			// prints not-found or Unavailable.
			account.LocalDetails.TryGetValue(id, out SyncEntryDetailData local);
			account.RemoteDetails.TryGetValue(id, out SyncEntryDetailData remote);
			appendDetail(text, word("pc"), local, account.LocalEntriesNotFound.Contains(id));
			appendDetail(text, word("server"), remote, account.RemoteEntriesNotFound.Contains(id));
			if (account.DetailErrors.TryGetValue(id, out string code)) text.AppendLine(error(code));
			return text.ToString();
		}

		/// <summary>
		/// For a side without an occurrence, an id the other system reported as absent gives
		/// notFoundInAccount. Known entry details without a matching occurrence give
		/// noMatchingOccurrence. Anything else gives Unavailable.
		/// </summary>
		internal static string missingOccurrence(SyncDiagnosticAccount account, SyncDiagnosticEntryDifference entry, bool online)
		{
			string id = (entry.Local ?? entry.Remote).EntryId;
			return (online ? account.RemoteEntriesNotFound : account.LocalEntriesNotFound).Contains(id) ? word("notFoundInAccount") :
				(online ? account.RemoteDetails : account.LocalDetails).ContainsKey(id) ? word("noMatchingOccurrence") : word("Unavailable");
		}
		/// <summary>
		/// Counts as a transfer when either the transfer account id or the transfer entry id passes
		/// hasReferenceId.
		/// </summary>
		private static bool hasReference(SyncEntryData item) => item != null && (SyncDiagnosticsController.hasReferenceId(item.TransferAccountId) || SyncDiagnosticsController.hasReferenceId(item.TransferEntryId));

		/// <summary>
		/// A set Date shows a single date. Otherwise the start and end are shown, with openend when
		/// there is no end, and the interval is looked up in Dictionary without the prefix.
		/// Individual dates and transfer ids follow on their own lines.
		/// </summary>
		private static void appendDetail(StringBuilder text, string label, SyncEntryDetailData item, bool notFound) =>
			text.AppendLine(label + ": " + (item == null
			? word(notFound ? "notFoundInAccount" : "Unavailable")
			: item.Name + ", " + side(item) + ", " + item.Amount.ToString("N2") + ", " + (item.Date != null
				? calendarDate(item.Date)
				: calendarDate(item.StartDate) + " - " + (item.EndDate == null ? word("openend") : calendarDate(item.EndDate)) + ", " + (String.IsNullOrEmpty(item.Interval) ? word("Unavailable") : Dictionary.getWord(item.Interval)))) +
			(item == null || item.IndividualDates == null || item.IndividualDates.Length == 0 ? "" : Environment.NewLine + string.Join(", ", item.IndividualDates.Select(calendarDate))) +
			(item != null && hasReference(item)
				? Environment.NewLine + word("Transfer") + ": " + item.TransferAccountId + " / " + item.TransferEntryId
				: ""));

		/// <summary>
		/// Only the exact Kind "Income" maps to income. Any other value, including null, maps to
		/// expenses.
		/// </summary>
		internal static string side(SyncEntryData item) => item == null ? word("Unavailable") : word(item.Kind == "Income" ? "income" : "expenses");

		/// <summary>
		/// Only "yyyy-MM-dd" is accepted. Null or any other form gives Unavailable. Output uses the
		/// current culture's short date.
		/// </summary>
		internal static string calendarDate(string value) =>
			!DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? word("Unavailable") :
				date.ToShortDateString();

		/// <summary>
		/// Listed codes map to their own text. Any other code, including null, falls back to
		/// ReadFailed.
		/// </summary>
		internal static string error(string code) => word(new[] { "Cancelled", "LimitReached", "Unavailable", "AuthenticationFailed", "AccountUnavailable", "CursorExpired", "ItemTooLarge", "NoProgress", "InvalidData" }.Contains(code) ? code : "ReadFailed");
	}
}
