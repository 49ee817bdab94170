using System;
using System.Collections.Generic;
using System.Linq;
using SOLVARA.Languages;
using MyMicroBalance.Function.Statistics;

namespace MyMicroBalance.UserInterface.Statistics
{
    /// <summary>
    /// Smart tips & hints engine for the statistics view.
    /// </summary>
    public class SmartTips
    {
        private string _languageId;
        private Random _random;
        private Function.Error.ExceptionHandler _exceptionHandler;

        /// <summary>
        /// Contains templates for startup message variations.
        /// </summary>
        private readonly List<string> _startupTemplatesDE = new List<string>
        {
            "Willkommen! Dieser Monat ist noch leer. Starten Sie jetzt mit dem Eintragen Ihrer ersten Einnahmen und Ausgaben.",
            "Erfassen Sie Ihre fixen Kosten und das Gehalt, um eine erste Übersicht zu erhalten.",
            "Für diesen Monat liegen noch keine Daten vor. Tragen Sie Buchungen ein, um Analysen zu sehen.",
            "Noch keine Einträge in diesem Monat. Sobald Buchungen erfasst sind, werden hier Auswertungen angezeigt."
        };

        /// <summary>
        /// Contains templates for startup message variations in English.
        /// </summary>
        private readonly List<string> _startupTemplatesEN = new List<string>
        {
            "Welcome! This month is still empty. Start now by entering your first income and expenses.",
            "Record your fixed costs and salary to get a first overview.",
            "No data available for this month yet. Enter transactions to see analyses.",
            "No entries recorded for this month yet. Once you add transactions, analyses will be shown here."
        };

        /// <summary>
        /// Contains templates for category anomaly spikes.
        /// </summary>
        private readonly List<string> _catSpikeTemplatesDE = new List<string>
        {
            "Ihre Ausgaben für '{0}' sind im Vergleich zum Vormonat um {1}% gestiegen.",
            "Die Kategorie '{0}' liegt diesen Monat {1}% über dem Vormonatswert.",
            "Bei '{0}' gab es einen Anstieg von {1}% gegenüber dem letzten Monat.",
            "Bei '{0}' liegen die Ausgaben in diesem Monat um {1}% über dem Wert des Vormonats."
        };

        /// <summary>
        /// Contains templates for category anomaly spikes in English.
        /// </summary>
        private readonly List<string> _catSpikeTemplatesEN = new List<string>
        {
            "Your expenses for '{0}' increased by {1}% compared to last month.",
            "The category '{0}' is {1}% higher this month than last month.",
            "There was a {1}% increase in '{0}' compared to the previous month.",
            "Spending in '{0}' is {1}% higher this month than in the previous month."
        };
        /// <summary>
        /// Contains templates for category savings.
        /// </summary>
        private readonly List<string> _catSaveTemplatesDE = new List<string>
        {
            "Sie haben diesen Monat {1}% weniger für '{0}' ausgegeben als im Vormonat.",
            "Die Kosten für '{0}' liegen um {1}% unter dem Vormonatswert.",
            "Bei '{0}' sind die Ausgaben im Vergleich zum Vormonat um {1}% gesunken.",
            "Für '{0}' liegen die Ausgaben diesen Monat um {1}% unter dem Vormonatsniveau."
        };

        /// <summary>
        /// Contains templates for category savings in English.
        /// </summary>
        private readonly List<string> _catSaveTemplatesEN = new List<string>
        {
            "You spent {1}% less on '{0}' this month compared to the last.",
            "Costs for '{0}' are {1}% below last month.",
            "Expenses for '{0}' decreased by {1}% compared to the previous month.",
            "Spending for '{0}' is {1}% lower this month than in the previous month."
        };
        /// <summary>
        /// Contains templates for category whale metric (top spender).
        /// </summary>
        private readonly List<string> _catWhaleTemplatesDE = new List<string>
        {
            "'{0}' ist diesen Monat Ihr größter Ausgabenposten (außer Fixkosten).",
            "Der größte Teil Ihrer variablen Ausgaben entfiel diesen Monat auf '{0}'.",
            "'{0}' hat aktuell den größten Anteil an Ihren variablen Ausgaben.",
            "'{0}' fällt diesen Monat als größter Posten innerhalb Ihrer variablen Ausgaben auf."
        };

        /// <summary>
        /// Contains templates for category whale metric in English (top spender).
        /// </summary>
        private readonly List<string> _catWhaleTemplatesEN = new List<string>
        {
            "'{0}' is your largest expense item this month (excluding fixed costs).",
            "The largest share of your variable spending went into '{0}' this month.",
            "'{0}' currently accounts for the largest share of your variable expenses.",
            "'{0}' stands out as your largest item among variable expenses this month."
        };

        /// <summary>
        /// Contains templates for trend rising costs.
        /// </summary>
        private readonly List<string> _trendRisingCostsDE = new List<string>
        {
            "Ihre monatlichen Gesamtausgaben sind nun den 3. Monat in Folge gestiegen.",
            "Die Kostenkurve zeigt seit drei Monaten kontinuierlich nach oben.",
            "Ihre Ausgaben steigen seit drei Monaten stetig. Das ist eine auffällige Tendenz.",
            "Die Gesamtausgaben sind in den letzten drei Monaten jeweils höher ausgefallen als im Monat davor."
        };

        /// <summary>
        /// Contains templates for trend rising costs in English.
        /// </summary>
        private readonly List<string> _trendRisingCostsEN = new List<string>
        {
            "Your total monthly expenses have risen for the 3rd month in a row.",
            "The cost curve has been pointing upwards for three months.",
            "Your expenses have been growing steadily for three months. This is a noticeable trend.",
            "Your total expenses have been higher in each of the last three months than in the month before."
        };
        /// <summary>
        /// Contains templates for worst/most expensive month trend.
        /// </summary>
        private readonly List<string> _trendExpensiveMonthDE = new List<string>
        {
            "Dieser Monat liegt bei den Ausgaben über Ihrem bisherigen Jahresdurchschnitt. Gab es besondere Einmalkosten?",
            "Ihre aktuellen Ausgaben liegen spürbar über dem Durchschnitt dieses Jahres.",
            "Sie geben diesen Monat mehr aus als im Jahresmittel üblich.",
            "Die Ausgaben dieses Monats liegen deutlich über dem bisherigen Durchschnitt im laufenden Jahr."
        };

        /// <summary>
        /// Contains templates for worst/most expensive month trend in English.
        /// </summary>
        private readonly List<string> _trendExpensiveMonthEN = new List<string>
        {
            "This month is more expensive than your annual average so far. Were there special one-off costs?",
            "Your current expenses are noticeably above this year's average.",
            "You are spending more this month than is usual for the annual average.",
            "This month’s expenses are clearly above your average spending so far this year."
        };
        /// <summary>
        /// Contains templates for missing variable costs.
        /// </summary>
        private readonly List<string> _missingVarCostsDE = new List<string>
        {
            "Sie haben diesen Monat noch keine variablen Ausgaben (Lebensmittel, Freizeit) erfasst.",
            "Denken Sie daran, auch tägliche Bar- oder Kartenzahlungen einzutragen, um das Bild zu vervollständigen.",
            "Bisher fehlen variable Alltagskosten. Nachtragen hilft für eine aussagekräftige Analyse.",
            "Bisher sind keine variablen Ausgaben erfasst. Mit zusätzlichen Einträgen wird die Analyse genauer."
        };

        /// <summary>
        /// Contains templates for missing variable costs in English.
        /// </summary>
        private readonly List<string> _missingVarCostsEN = new List<string>
        {
            "You have not yet recorded any variable expenses (groceries, leisure) this month.",
            "Remember to enter daily cash or card payments to complete the picture.",
            "Variable daily expenses are missing so far. Adding them helps for a meaningful analysis.",
            "No variable expenses have been recorded yet. Adding more entries will make the analysis more accurate."
        };
        /// <summary>
        /// Contains templates for fixed cost high (>60%).
        /// </summary>
        private readonly List<string> _fixCostHighTextsDE = new List<string>
        {
            "Über 60% Ihrer Einnahmen sind bereits fest verplant (Fixkosten). Das kann die Flexibilität einschränken.",
            "Ihre Fixkostenquote ist aktuell sehr hoch (>60%). Laufende Verträge und feste Verpflichtungen wirken sich hier stark aus.",
            "Ihr finanzieller Spielraum ist begrenzt, da ein großer Teil des Einkommens für feste Verpflichtungen gebunden ist.",
            "Ein hoher Anteil Ihrer Einnahmen fließt derzeit in Fixkosten (über 60%)."
        };

        /// <summary>
        /// Contains templates for fixed cost high in English (>60%).
        /// </summary>
        private readonly List<string> _fixCostHighTextsEN = new List<string>
        {
            "Over 60% of your income is already committed (fixed costs). This can limit flexibility.",
            "Your fixed cost ratio is currently very high (>60%). Ongoing contracts and fixed obligations contribute strongly to this.",
            "Your financial leeway is limited because a large part of your income is bound by fixed obligations.",
            "A high share of your income currently goes to fixed costs (over 60%)."
        };
        /// <summary>
        /// Contains templates for fixed cost low (<30%).
        /// </summary>
        private readonly List<string> _fixCostLowTextsDE = new List<string>
        {
            "Ihre Fixkosten liegen unter 30% der Einnahmen. Das spricht für hohe finanzielle Flexibilität.",
            "Ihre festen Verpflichtungen sind im Verhältnis zum Einkommen sehr niedrig (<30%).",
            "Ein niedriger Fixkostenanteil schafft viel Spielraum bei der monatlichen Planung.",
            "Der Fixkostenanteil ist niedrig (unter 30% der Einnahmen) und lässt viel Flexibilität im Monat."
        };

        /// <summary>
        /// Contains templates for fixed cost low in English (<30%).
        /// </summary>
        private readonly List<string> _fixCostLowTextsEN = new List<string>
        {
            "Your fixed costs are below 30% of income. This indicates a high degree of flexibility.",
            "Your fixed obligations are low relative to your income (<30%).",
            "A low share of fixed costs provides more room in your monthly planning.",
            "Your fixed cost share is low (below 30% of income), leaving more flexibility during the month."
        };
        /// <summary>
        /// Contains templates for fixed cost moderate (30-60%).
        /// </summary>
        private readonly List<string> _fixCostModerateTextsDE = new List<string>
        {
            "Ihre Fixkostenquote liegt im mittleren Bereich (30-60%).",
            "Das Verhältnis von festen Ausgaben zu Einnahmen wirkt ausgewogen.",
            "Ihre Fixkosten liegen in einem tragbaren Bereich. Veränderungen bei neuen Verträgen wirken sich auf diesen Wert aus.",
            "Der Anteil der Fixkosten liegt in einem moderaten Bereich (30-60% der Einnahmen)."
        };

        /// <summary>
        /// Contains templates for fixed cost moderate in English (30-60%).
        /// </summary>
        private readonly List<string> _fixCostModerateTextsEN = new List<string>
        {
            "Your fixed cost ratio is in the middle range (30-60%).",
            "The ratio of fixed expenses to income appears balanced.",
            "Your fixed costs are in a sustainable range. New contracts can influence this value.",
            "Your fixed cost share is in a moderate range (30-60% of income)."
        };
        /// <summary>
        /// Contains templates for expenses fix high (when no income reference but fix expenses heavily dominate).
        /// </summary>
        private readonly List<string> _expOnlyFixHighDE = new List<string>
        {
            "Der Großteil Ihrer Ausgaben fließt derzeit in feste Verträge (Miete, Versicherungen etc.).",
            "Ihre Ausgaben sind stark fixiert. Das erleichtert die Planung, lässt aber weniger Spielraum für variable Ausgaben.",
            "Ein hoher Anteil Ihrer Kosten ist fix. Abonnements und Daueraufträge tragen hier oft wesentlich bei.",
            "Viele Ausgaben sind aktuell fix gebunden (z. B. Miete, Versicherungen), was den variablen Spielraum reduziert."
        };

        /// <summary>
        /// Contains templates for expenses fix high in English.
        /// </summary>
        private readonly List<string> _expOnlyFixHighEN = new List<string>
        {
            "The majority of your spending currently goes into fixed contracts (rent, insurance, etc.).",
            "Your expenses are heavily fixed. This can simplify planning but leaves less room for variable spending.",
            "A high proportion of your costs is fixed. Subscriptions and standing orders often contribute significantly here.",
            "Many expenses are currently tied to fixed commitments (e.g., rent, insurance), reducing the variable leeway."
        };
        /// <summary>
        /// Contains templates for disposable budget burn-rate high.
        /// </summary>
        private readonly List<string> _disposableBurnHighDE = new List<string>
        {
            "Ihr verfügbares Budget sinkt aktuell schneller als der Monat voranschreitet.",
            "Ein großer Teil des frei verfügbaren Budgets ist bereits verbraucht.",
            "Der Verbrauch der variablen Ausgaben liegt aktuell deutlich über dem zeitlichen Monatsfortschritt.",
            "Der Anteil der variablen Ausgaben ist im Verhältnis zum Monatsfortschritt derzeit sehr hoch."
        };

        /// <summary>
        /// Contains templates for disposable budget burn-rate high in English.
        /// </summary>
        private readonly List<string> _disposableBurnHighEN = new List<string>
        {
            "Your disposable budget is decreasing faster than the month is progressing.",
            "A large share of your disposable budget has already been used.",
            "Your variable spending is currently well ahead of the month's time progress.",
            "Your variable spending is currently high relative to how far the month has progressed."
        };
        /// <summary>
        /// Contains templates for emergency buffer (current balance >= three-month fixed costs reference).
        /// </summary>
        private readonly List<string> _emergencyFundGoodDE = new List<string>
        {
            "Ihr Saldo deckt aktuell mehr als 3 Monate Ihrer Fixkosten.",
            "Ihre finanziellen Reserven reichen rechnerisch für mehrere Monate Fixkosten.",
            "Ihr aktueller Puffer ist im Verhältnis zu den Fixkosten deutlich über 3 Monaten.",
            "Der aktuelle Saldo entspricht rechnerisch mindestens drei Monaten Fixkosten."
        };

        /// <summary>
        /// Contains templates for emergency buffer in English.
        /// </summary>
        private readonly List<string> _emergencyFundGoodEN = new List<string>
        {
            "Your balance currently covers more than 3 months of your fixed costs.",
            "Your financial reserves are, mathematically, sufficient for several months of fixed costs.",
            "Your current buffer is well above 3 months relative to your fixed costs.",
            "Your current balance equals at least three months of fixed costs in calculation."
        };
        /// <summary>
        /// Contains templates for income change vs previous month (percentage).
        /// </summary>
        private readonly List<string> _incomeChangeDE = new List<string>
        {
            "Ihre Einnahmen liegen diesen Monat {0}% {1} als im Vormonat.",
            "Im Vergleich zum Vormonat sind Ihre Einnahmen um {0}% {1}.",
            "Dieser Monat liegt bei den Einnahmen {0}% {1} als der Vormonat.",
            "Bei den Einnahmen zeigt sich gegenüber dem Vormonat eine Abweichung von {0}% ({1})."
        };

        /// <summary>
        /// Contains templates for income change vs previous month in English (percentage).
        /// </summary>
        private readonly List<string> _incomeChangeEN = new List<string>
        {
            "Your income is {0}% {1} than last month.",
            "Compared to last month, your income is {0}% {1}.",
            "This month’s income is {0}% {1} than the previous month.",
            "Your income differs from last month by {0}% ({1})."
        };
        /// <summary>
        /// Contains templates for variable share high (>80%).
        /// </summary>
        private readonly List<string> _variableShareHighDE = new List<string>
        {
            "Ein großer Teil Ihres verfügbaren Budgets fließt aktuell in variable Ausgaben ({0}%).",
            "Der Anteil variabler Ausgaben am verfügbaren Budget ist derzeit hoch ({0}%).",
            "Variable Ausgaben machen aktuell {0}% des verfügbaren Budgets aus.",
            "Vom verfügbaren Budget entfallen aktuell {0}% auf variable Ausgaben."
        };

        /// <summary>
        /// Contains templates for variable share high in English (>80%).
        /// </summary>
        private readonly List<string> _variableShareHighEN = new List<string>
        {
            "A large share of your disposable budget goes into variable expenses ({0}%).",
            "The share of variable expenses in your disposable budget is currently high ({0}%).",
            "Variable expenses currently account for {0}% of your disposable budget.",
            "{0}% of your disposable budget currently goes to variable expenses."
        };
        /// <summary>
        /// Contains templates for variable share low (<25%).
        /// </summary>
        private readonly List<string> _variableShareLowDE = new List<string>
        {
            "Der Anteil variabler Ausgaben am verfügbaren Budget ist derzeit eher niedrig ({0}%).",
            "Variable Ausgaben nutzen aktuell nur {0}% des verfügbaren Budgets.",
            "Von Ihrem verfügbaren Budget entfallen aktuell {0}% auf variable Ausgaben.",
            "Variable Ausgaben beanspruchen aktuell {0}% des verfügbaren Budgets."
        };

        /// <summary>
        /// Contains templates for variable share low in English (<25%).
        /// </summary>
        private readonly List<string> _variableShareLowEN = new List<string>
        {
            "The share of variable expenses in your disposable budget is currently rather low ({0}%).",
            "Variable expenses currently use only {0}% of your disposable budget.",
            "{0}% of your disposable budget currently goes to variable expenses.",
            "Variable expenses currently account for {0}% of your disposable budget."
        };
        /// <summary>
        /// Contains templates for top3 categories share (>=50%).
        /// </summary>
        private readonly List<string> _top3CatsDE = new List<string>
        {
            "Die Top-3 Kategorien machen zusammen {0}% Ihrer Gesamtausgaben aus: {1}.",
            "{0}% Ihrer Gesamtausgaben entfallen auf die drei größten Kategorien: {1}.",
            "Die drei größten Kategorien bündeln {0}% der gesamten Ausgaben: {1}.",
            "Die drei größten Kategorien stehen zusammen für {0}% der Gesamtausgaben: {1}."
        };

        /// <summary>
        /// Contains templates for top3 categories share in English (>=50%).
        /// </summary>
        private readonly List<string> _top3CatsEN = new List<string>
        {
            "Your top 3 categories make up {0}% of your total expenses: {1}.",
            "{0}% of your total expenses fall into the three largest categories: {1}.",
            "The three largest categories account for {0}% of total expenses: {1}.",
            "The three largest categories together represent {0}% of your total expenses: {1}."
        };
        /// <summary>
        /// Contains templates for category concentration high (HHI-like high).
        /// </summary>
        private readonly List<string> _concentrationHighDE = new List<string>
        {
            "Ihre Ausgaben sind stark auf wenige Kategorien konzentriert (Top-1: {0}%, Top-3: {1}% der Gesamtausgaben).",
            "Ein großer Anteil Ihrer Gesamtausgaben entfällt auf wenige Kategorien (Top-1: {0}%, Top-3: {1}%).",
            "Hohe Konzentration in wenigen Kategorien (Top-1: {0}%, Top-3: {1}% der Gesamtausgaben).",
            "Wenige Kategorien bündeln einen großen Teil der Ausgaben (Top-1: {0}%, Top-3: {1}%)."
        };

        /// <summary>
        /// Contains templates for category concentration high in English (HHI-like).
        /// </summary>
        private readonly List<string> _concentrationHighEN = new List<string>
        {
            "Your spending is highly concentrated (Top 1: {0}%, Top 3: {1}% of total expenses).",
            "A large share of your total expenses falls into a few categories (Top 1: {0}%, Top 3: {1}%).",
            "High concentration in a few categories (Top 1: {0}%, Top 3: {1}% of total expenses).",
            "A few categories account for a large share of total expenses (Top 1: {0}%, Top 3: {1}%)."
        };
        /// <summary>
        /// Contains templates for category concentration low (HHI-like low).
        /// </summary>
        private readonly List<string> _concentrationLowDE = new List<string>
        {
            "Ihre Ausgaben verteilen sich auf viele Kategorien (Top-1: {0}%, Top-3: {1}% der Gesamtausgaben).",
            "Ihre Ausgaben sind aktuell breit verteilt (Top-1: {0}%, Top-3: {1}% der Gesamtausgaben).",
            "Breite Verteilung der Ausgaben (Top-1: {0}%, Top-3: {1}% der Gesamtausgaben).",
            "Die Ausgaben sind über viele Kategorien verteilt (Top-1: {0}%, Top-3: {1}%)."
        };

        /// <summary>
        /// Contains templates for category concentration low in English (HHI-like low).
        /// </summary>
        private readonly List<string> _concentrationLowEN = new List<string>
        {
            "Your spending is spread across many categories (Top 1: {0}%, Top 3: {1}% of total expenses).",
            "Expenses are currently broadly distributed (Top 1: {0}%, Top 3: {1}% of total expenses).",
            "Broad distribution of expenses (Top 1: {0}%, Top 3: {1}% of total expenses).",
            "Your expenses are spread across many categories (Top 1: {0}%, Top 3: {1}%)."
        };
        /// <summary>
        /// Contains templates for outstanding single category by amount-share of total expenses.
        /// </summary>
        private readonly List<string> _outstandingCatDE = new List<string>
        {
            "'{0}' hat diesen Monat einen hohen Betrag innerhalb der Gesamtausgaben ({1}%, ca. {2}).",
            "Ein großer Teil der Gesamtausgaben entfiel auf '{0}' ({1}%, ca. {2}).",
            "'{0}' ist diesen Monat besonders gewichtig innerhalb der Ausgaben ({1}%, ca. {2}).",
            "'{0}' macht innerhalb der Gesamtausgaben einen auffälligen Anteil aus ({1}%, ca. {2})."
        };

        /// <summary>
        /// Contains templates for outstanding single category by amount-share of total expenses in English.
        /// </summary>
        private readonly List<string> _outstandingCatEN = new List<string>
        {
            "'{0}' is a large item within your total expenses this month ({1}%, approx. {2}).",
            "A significant share of your total expenses went to '{0}' ({1}%, approx. {2}).",
            "'{0}' is particularly substantial within total expenses this month ({1}%, approx. {2}).",
            "'{0}' represents a noticeable share of your total expenses ({1}%, approx. {2})."
        };
        /// <summary>
        /// Contains templates for peak month in year history.
        /// </summary>
        private readonly List<string> _peakMonthDE = new List<string>
        {
            "Dies ist einer der ausgabenstärksten Monate in Ihrem bisherigen Jahresverlauf.",
            "Ihre Ausgaben liegen diesen Monat im oberen Bereich des bisherigen Jahresverlaufs.",
            "Dieser Monat zählt bisher zu den teuersten Monaten des Jahres.",
            "Im bisherigen Jahresverlauf liegt dieser Monat bei den Ausgaben unter den höchsten Monaten."
        };

        /// <summary>
        /// Contains templates for peak month in year history in English.
        /// </summary>
        private readonly List<string> _peakMonthEN = new List<string>
        {
            "This is one of your highest-spending months so far this year.",
            "Your expenses this month are in the upper range of this year’s history so far.",
            "This month is among the most expensive months of the year so far.",
            "Within this year so far, this month ranks among the highest in terms of expenses."
        };
        /// <summary>
        /// Initializes a new instance of the SmartTips class.
        /// </summary>
        /// <param name="languageId">Actually set language code ('de' or other).</param>
        public SmartTips(string languageId)
        {
            this._languageId = languageId;
            this._random = new Random();
            this._exceptionHandler = Function.Error.ExceptionHandler.getInstance();
        }

        /// <summary>
        /// Selects a random message from the given language-specific template list.
        /// </summary>
        /// <param name="deList">Message templates in German.</param>
        /// <param name="enList">Message templates in English (used as default if no valid template set found for 'de' language).</param>
        /// <returns>A random message template, or an empty string if every list is empty.</returns>
        private string GetRandomMessage(List<string> deList, List<string> enList)
        {
            // Any language other than "de" gets English. An empty German list also falls back to
            // English.
            List<string> templates = this._languageId == "de" ? deList : enList;
            if (templates == null || templates.Count == 0)
            {
                templates = enList;
            }
            if (templates != null && templates.Count > 0)
            {
                // The returned template still needs string.Format by the caller when it has
                // placeholders.
                return templates[this._random.Next(templates.Count)];
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the absolute value of the given double, ignoring NaN and infinity.
        /// </summary>
        /// <param name="v">The double value to convert to its absolute value.</param>
        /// <returns>The absolute value of the given double, or 0 if the given value is NaN or infinity.</returns>
        private static double SafeAbs(double v)
        {
            // The history sums are doubles. Non-finite values are treated as zero, so they drop
            // out of the averages and rankings that skip zero months.
            if (double.IsNaN(v) || double.IsInfinity(v))
            {
                return 0.0;
            }
            return Math.Abs(v);
        }

        /// <summary>
        /// Formats an amount for display in tips, respecting the active UI language.
        /// Uses a European style ("123.45 €") for German, otherwise an international style ("€ 123.45").
        /// </summary>
        /// <param name="value">The amount to format.</param>
        /// <param name="languageId">Currently selected language code ('de' or other).</param>
        /// <returns>The formatted currency string (e. g. "123.45 €" or "€ 123.45").</returns>
        private static string FormatAmount(decimal value, string languageId)
        {
            if (languageId == "de")
            {
                return value.ToString("0.00") + " €";
            }
            return "€ " + value.ToString("0.00");
        }

        /// <summary>
        /// Joins up to three category names into a comma separated list, empty-safe.
        /// </summary>
        /// <param name="names">Category names in display order.</param>
        /// <returns>Joined string, or empty string if list is null or empty.</returns>
        private static string JoinCategoryNames(List<string> names)
        {
            if (names == null || names.Count == 0)
            {
                return string.Empty;
            }
            return string.Join(", ", names.ToArray());
        }

        /// <summary>
        /// Checks if there are no entries, triggers a welcoming start message.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>True and the start hint if the month is empty.</returns>
        public TipResult CheckStartup(SmartTipsContext ctx)
        {
            try
            {
                // The month counts as empty only when both income and expenses are exactly zero. A
                // month with only negative corrections that net to zero also counts as empty.
                if (ctx.IncomeTotal == 0m && ctx.ExpTotal == 0m)
                {
                    return new TipResult(true, GetRandomMessage(this._startupTemplatesDE, this._startupTemplatesEN));
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckStartup failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Detects category spikes or large savings by using a ranked list of category delta percentages and monetary relevance.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A combined dynamic insight tip of anomalies or the empty result.</returns>
        public TipResult CheckCategoryAnomalies(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.CategoryStats == null || ctx.CategoryStats.Count == 0)
                {
                    return new TipResult(false, "");
                }

                bool hasPreviousMonthData = false;
                // January has no previous month in the same year history, so no comparison is made
                // in January.
                if (ctx.ReferenceDate.Month > 1)
                {
                    // The history is indexed by month starting at 0, so the previous month is
                    // Month - 2. For example, March is Month 3, which gives index 1, February.
                    int prevMonthIdx = ctx.ReferenceDate.Month - 2;
                    if (ctx.YearHistory != null && prevMonthIdx >= 0 && prevMonthIdx < ctx.YearHistory.Length)
                    {
                        MonthStatisticsObject prevMonthObj = ctx.YearHistory[prevMonthIdx];
                        // The previous month counts as present if it has any entries or a nonzero
                        // sum. Without this check, every delta would be compared against an empty
                        // month.
                        if (prevMonthObj.getNumberOfEntries() > 0 || Math.Abs(prevMonthObj.getSum()) > 0.0)
                        {
                            hasPreviousMonthData = true;
                        }
                    }
                }

                if (!hasPreviousMonthData)
                {
                    return new TipResult(false, "");
                }

                // A saving is only reported when some variable spending exists this month.
                // Otherwise a month with no entries yet would look like large savings in every
                // category.
                bool includeNegative = ctx.ExpVar > 0m;
                // Categories under 50 in absolute sum still count toward the top category and the
                // expenditure count, but they never produce a spike or saving message.
                double minAbsSignificance = 50.0;

                List<CategoryAnomaly> foundAnomalies = new List<CategoryAnomaly>();
                // The top category is tracked before the significance filter runs, so the whale
                // fallback can also pick a category below 50.
                CategoryStatisticsObject topCatObj = null;
                double maxExpenseSum = 0.0;
                int expendituresCount = 0;

                foreach (CategoryStatisticsObject cat in ctx.CategoryStats)
                {
                    // Only categories whose name begins with the localized "expenditures" label
                    // are counted here. The other category checks use the same filter.
                    if (!IsExpenditureCategory(cat))
                    {
                        continue;
                    }
                    double absSum = Math.Abs(cat.getSum());
                    if (absSum > 0.0)
                    {
                        // Only categories with a nonzero sum count. The whale fallback needs at
                        // least two of them, because a single category would always be the
                        // largest.
                        expendituresCount++;
                    }
                    double delta = cat.getPrevMonthDelta();

                    if (absSum > maxExpenseSum)
                    {
                        maxExpenseSum = absSum;
                        topCatObj = cat;
                    }

                    if (absSum < minAbsSignificance)
                    {
                        continue;
                    }

                    // Estimate absolute impact: (currentValue - previousValue)
                    // currentValue = previousValue * (1 + delta/100)
                    double estAbsImpact = 0.0;
                    if (delta > 0.0)
                    {
                        double divisor = 1.0 + delta / 100.0;
                        if (divisor != 0.0)
                        {
                            // For a rise of delta percent, the current value is previous * (1 +
                            // delta/100), so the increase is absSum * (delta/100) / (1 +
                            // delta/100). Example: absSum 150 and delta 50 give 150 * 0.5 / 1.5 =
                            // 50, meaning the previous value was 100.
                            estAbsImpact = absSum * ((delta / 100.0) / divisor);
                        }
                    }
                    else
                    {
                        // For delta at or below zero, the previous value is rebuilt as absSum / (1
                        // + delta/100). A delta of exactly -100 makes the divisor zero, and this
                        // guard then leaves the impact at 0.
                        double divisor = 1.0 + delta / 100.0;
                        if (divisor != 0.0)
                        {
                            // Example: absSum 80 and delta -20 give a previous value of 80 / 0.8 =
                            // 100, so the impact is 100 - 80 = 20.
                            double prevVal = absSum / divisor;
                            estAbsImpact = prevVal - absSum;
                        }
                    }

                    // The thresholds are asymmetric: a rise must be above 20%, while a saving must
                    // be below -15%. A delta between these two bounds produces no message.
                    if (delta > 20.0)
                    {
                        foundAnomalies.Add(new CategoryAnomaly { CatObj = cat, DeltaPercent = delta, AbsoluteImpact = Math.Abs(estAbsImpact), IsSpike = true });
                    }
                    else if (includeNegative && delta < -15.0)
                    {
                        foundAnomalies.Add(new CategoryAnomaly { CatObj = cat, DeltaPercent = delta, AbsoluteImpact = Math.Abs(estAbsImpact), IsSpike = false });
                    }
                }

                // The anomalies are ranked by the estimated money moved, not by percentage, so a
                // large rise on a small amount does not crowd out a moderate rise on a large one.
                // At most two anomalies are reported.
                List<CategoryAnomaly> prioritizedAnomalies = foundAnomalies.OrderByDescending((CategoryAnomaly a) => a.AbsoluteImpact).Take(2).ToList<CategoryAnomaly>();

                List<string> messages = new List<string>();
                foreach (CategoryAnomaly anomaly in prioritizedAnomalies)
                {
                    if (anomaly.IsSpike)
                    {
                        string template = this.GetRandomMessage(this._catSpikeTemplatesDE, this._catSpikeTemplatesEN);
                        // The displayed percent is rounded. A saving's delta is negative, so the
                        // saving branch below shows its absolute value instead.
                        messages.Add(string.Format(template, anomaly.CatObj.PureCategoryName, Math.Round(anomaly.DeltaPercent)));
                    }
                    else
                    {
                        string template = this.GetRandomMessage(this._catSaveTemplatesDE, this._catSaveTemplatesEN);
                        messages.Add(string.Format(template, anomaly.CatObj.PureCategoryName, Math.Abs(Math.Round(anomaly.DeltaPercent))));
                    }
                }

                // Whale Metric fallback when no anomaly was reported
                if (messages.Count < 1 && topCatObj != null && ctx.ExpVar > 0m && expendituresCount > 1)
                {
                    decimal topSumDec = (decimal)Math.Abs(topCatObj.getSum());
                    // The top category must hold more than 40% of the variable spending. The upper
                    // bound rejects a top sum larger than ExpVar, which happens when the top
                    // category is a fixed-cost one. Example: with ExpVar 500, a top sum of 210
                    // qualifies and a top sum of 600 does not.
                    if (topSumDec > ctx.ExpVar * 0.4m && topSumDec <= ctx.ExpVar)
                    {
                        string whaleTemplate = this.GetRandomMessage(this._catWhaleTemplatesDE, this._catWhaleTemplatesEN);
                        messages.Add(string.Format(whaleTemplate, topCatObj.PureCategoryName));
                    }
                }

                if (messages.Count > 0)
                {
                    // When both a spike and a saving are reported, they appear in one line
                    // separated by a bullet.
                    return new TipResult(true, string.Join("  •  ", messages));
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckCategoryAnomalies failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Fallback check to catch general upward trends or peak months based on the 12-month history.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A context-based tip reporting upward cost trends or a monthly comparison against the yearly mean.</returns>
        public TipResult CheckMonthlyTrends(SmartTipsContext ctx)
        {
            try
            {
                // If there is income but no variable spending, the completeness tip applies
                // instead, so the trend tip is suppressed.
                if (ctx.ExpVar == 0m && ctx.IncomeTotal > 0m)
                {
                    return new TipResult(false, "");
                }

                if (ctx.YearHistory == null)
                {
                    return new TipResult(false, "");
                }
                // currentMonth is a 0-based index, and it must be at least 2 so that the two
                // previous months exist. This means the check needs March or later.
                int currentMonth = ctx.ReferenceDate.Month - 1;
                if (currentMonth < 2)
                {
                    return new TipResult(false, "");
                }

                double curTot = SafeAbs(ctx.YearHistory[currentMonth].getExpendituresSum());
                double prevTot = SafeAbs(ctx.YearHistory[currentMonth - 1].getExpendituresSum());
                double twoMonthsPrevTot = SafeAbs(ctx.YearHistory[currentMonth - 2].getExpendituresSum());

                // Each step must rise by more than 50, so small fluctuations do not count as a
                // trend. Example: 300, then 360, then 420 qualifies; 300, then 340, then 420 does
                // not.
                if (curTot > prevTot + 50.0 && prevTot > twoMonthsPrevTot + 50.0)
                {
                    return new TipResult(true, this.GetRandomMessage(this._trendRisingCostsDE, this._trendRisingCostsEN));
                }

                // This condition always holds here, because currentMonth is at least 2 at this
                // point.
                if (currentMonth > 0)
                {
                    double yearSum = 0.0;
                    int activeMonths = 0;
                    // Only the months before the current one are averaged, and months with zero
                    // spending are left out so they do not pull the average down.
                    for (int i = 0; i < currentMonth; i++)
                    {
                        double val = SafeAbs(ctx.YearHistory[i].getExpendituresSum());
                        if (val > 0.0)
                        {
                            yearSum += val;
                            activeMonths++;
                        }
                    }

                    if (activeMonths > 0)
                    {
                        double yearAvg = yearSum / activeMonths;
                        // The month must be more than 15% above the average and also above 100 in
                        // total. Example: with an average of 400, any month above 460 qualifies.
                        if (curTot > yearAvg * 1.15 && curTot > 100.0)
                        {
                            return new TipResult(true, this.GetRandomMessage(this._trendExpensiveMonthDE, this._trendExpensiveMonthEN));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckMonthlyTrends failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Watches out for data completion status boundaries, such as missing income or missing daily expenses.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>The completion warning if basic lifestyle items are missing.</returns>
        public TipResult CheckDataCompleteness(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.IncomeTotal > 0m && ctx.ExpVar == 0m)
                {
                    return new TipResult(true, this.GetRandomMessage(this._missingVarCostsDE, this._missingVarCostsEN));
                }
                return new TipResult(false, "");
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckDataCompleteness failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Checks the ratio of fixed costs versus income (or expenses).
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A fix-cost analysis based on costs-to-income ratio or costs-to-expenses ratio if no income is available.</returns>
        public TipResult CheckFixedCosts(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.IncomeTotal > 0m)
                {
                    // Fixed costs as a percent of income. Example: ExpReg 1200 and income 2000
                    // give 60, which still falls in the moderate band, because the high band needs
                    // a value strictly above 60. A positive income always yields one of the three
                    // bands.
                    decimal ratio = ((ctx.ExpReg / ctx.IncomeTotal) * 100m);
                    if (ratio > 60m)
                    {
                        return new TipResult(true, this.GetRandomMessage(this._fixCostHighTextsDE, this._fixCostHighTextsEN));
                    }
                    else if (ratio < 30m)
                    {
                        return new TipResult(true, this.GetRandomMessage(this._fixCostLowTextsDE, this._fixCostLowTextsEN));
                    }
                    else
                    {
                        return new TipResult(true, this.GetRandomMessage(this._fixCostModerateTextsDE, this._fixCostModerateTextsEN));
                    }
                }
                else if (ctx.ExpTotal > 0m)
                {
                    decimal ratio = ((ctx.ExpReg / ctx.ExpTotal) * 100m);
                    if (ratio > 75m)
                    {
                        return new TipResult(true, this.GetRandomMessage(this._expOnlyFixHighDE, this._expOnlyFixHighEN));
                    }
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckFixedCosts failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }


        /// <summary>
        /// Detects if the monthly disposable variable expenses consume the month's remaining funds faster than time elapses.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>Burn rate warning if expense budget spend rate outpaces the month progress limit.</returns>
        public TipResult CheckDisposableRunway(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.IncomeTotal > 0m)
                {
                    DateTime now = DateTime.Now;
                    // The pacing check only makes sense for the month in progress, so past or
                    // future months are skipped.
                    if (ctx.ReferenceDate.Month == now.Month && ctx.ReferenceDate.Year == now.Year)
                    {
                        // The disposable budget is income minus fixed costs. If fixed costs use up
                        // the whole income, no pacing tip is given.
                        decimal available = ctx.IncomeTotal - ctx.ExpReg;
                        if (available <= 0m)
                        {
                            return new TipResult(false, "");
                        }
                        if (ctx.ExpVar == 0m)
                        {
                            return new TipResult(false, "");
                        }
                        int day = now.Day;
                        int daysInMonth = DateTime.DaysInMonth(now.Year, now.Month);
                        // Example: day 10 of a 30-day month is 0.33. Variable spending of 800
                        // against a disposable budget of 1000 is 0.8, which trips the second rule
                        // because it is below 0.5 of the month and above 0.7 of the budget.
                        decimal monthFraction = (decimal)day / (decimal)daysInMonth;
                        decimal consumedFraction = ctx.ExpVar / available;
                        if ((monthFraction < 0.7m && consumedFraction > 0.9m) || (monthFraction < 0.5m && consumedFraction > 0.7m))
                        {
                            return new TipResult(true, this.GetRandomMessage(this._disposableBurnHighDE, this._disposableBurnHighEN));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckDisposableRunway failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Verifies if the current balance sheet (Saldo) contains enough to cover over three months of fixed costs.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A feedback tip if the balance is equal or higher than 3-month fixed expense runoff.</returns>
        public TipResult CheckEmergencyFund(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.Balance > 0m && ctx.ExpReg > 0m)
                {
                    // The balance is divided by one month of fixed costs. Example: a balance of
                    // 3000 and ExpReg of 900 gives about 3.33 months, which qualifies.
                    decimal monthsCovered = ctx.Balance / ctx.ExpReg;
                    if (monthsCovered >= 3m)
                    {
                        return new TipResult(true, this.GetRandomMessage(this._emergencyFundGoodDE, this._emergencyFundGoodEN));
                    }
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckEmergencyFund failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Compares the current month's income against the previous month using 12-month year history.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A tip if the income differed by at least 10% compared to the previous month, otherwise empty result.</returns>
        public TipResult CheckIncomeChangeVsPreviousMonth(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.IncomeTotal <= 0m)
                {
                    return new TipResult(false, "");
                }
                if (ctx.YearHistory == null)
                {
                    return new TipResult(false, "");
                }
                int currentIndex = ctx.ReferenceDate.Month - 1;
                // January has no previous month in the history, so no income comparison is made.
                if (currentIndex < 1)
                {
                    return new TipResult(false, "");
                }
                // The previous month's receipts are taken as an absolute value, and a result of
                // zero stops the check before the division below.
                double prev = ctx.YearHistory[currentIndex - 1].getReceiptsSum();
                prev = SafeAbs(prev);
                if (prev <= 0.0)
                {
                    return new TipResult(false, "");
                }
                // The current income comes from the year history, not from ctx.IncomeTotal, which
                // only gates entry to this method.
                double cur = ctx.YearHistory[currentIndex].getReceiptsSum();
                double diffAbs = cur - prev;
                // Example: previous 2000 and current 1700 give -15%, which is shown as 15 with the
                // word lower. Any change under 10% in either direction is ignored.
                double percent = (diffAbs / prev) * 100.0;
                if (Math.Abs(percent) < 10.0)
                {
                    return new TipResult(false, "");
                }
                // The direction word is chosen separately from the template, because the templates
                // fill {1} with a language-specific word.
                string directionDe = percent >= 0.0 ? "höher" : "niedriger";
                string directionEn = percent >= 0.0 ? "higher" : "lower";
                string template = this.GetRandomMessage(this._incomeChangeDE, this._incomeChangeEN);
                if (this._languageId == "de")
                {
                    return new TipResult(true, string.Format(template, Math.Round(Math.Abs(percent)), directionDe));
                }
                return new TipResult(true, string.Format(template, Math.Round(Math.Abs(percent)), directionEn));
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckIncomeChangeVsPreviousMonth failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Evaluates how much of the current month's remaining disposable budget is consumed by variable expenses.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A tip if the share reaches the boundary limits (at least 80% or at most 25%), otherwise empty result.</returns>
        public TipResult CheckVariableShareOfDisposableBudget(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.IncomeTotal <= 0m)
                {
                    return new TipResult(false, "");
                }
                decimal available = ctx.IncomeTotal - ctx.ExpReg;
                if (available <= 0m)
                {
                    return new TipResult(false, "");
                }
                if (ctx.ExpVar <= 0m)
                {
                    return new TipResult(false, "");
                }
                // The disposable budget is income minus fixed costs. Example: variable spending of
                // 850 against 1000 available gives 85%, which is high. Shares between 25% and 80%
                // exclusive produce no tip.
                decimal sharePercent = ((ctx.ExpVar / available) * 100m);
                // The rounded value is used only for display. The thresholds compare the unrounded
                // share, so 79.6 is not treated as high even though it displays as 80.
                int roundedShare = (int)Math.Round(sharePercent);
                if (sharePercent >= 80m)
                {
                    string template = this.GetRandomMessage(this._variableShareHighDE, this._variableShareHighEN);
                    return new TipResult(true, string.Format(template, roundedShare));
                }
                else if (sharePercent <= 25m)
                {
                    string template = this.GetRandomMessage(this._variableShareLowDE, this._variableShareLowEN);
                    return new TipResult(true, string.Format(template, roundedShare));
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckVariableShareOfDisposableBudget failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Checks whether the top three expense categories contribute an unusually high share of the monthly total.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A tip when the top three categories make up at least 50% of total expenses, otherwise an empty result.</returns>
        public TipResult CheckTop3CategoriesShare(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.CategoryStats == null || ctx.CategoryStats.Count == 0)
                {
                    return new TipResult(false, "");
                }
                if (ctx.ExpTotal <= 0m)
                {
                    return new TipResult(false, "");
                }
                List<CategoryStatisticsObject> filtered = new List<CategoryStatisticsObject>();
                foreach (CategoryStatisticsObject cat in ctx.CategoryStats)
                {
                    if (!IsExpenditureCategory(cat))
                    {
                        continue;
                    }
                    double magnitude = Math.Abs(cat.getSum());
                    if (magnitude <= 0.0)
                    {
                        continue;
                    }
                    filtered.Add(cat);
                }
                // At least three nonzero expenditure categories are required, so the top three
                // really are three.
                if (filtered.Count < 3)
                {
                    return new TipResult(false, "");
                }
                List<CategoryStatisticsObject> topCats = filtered.OrderByDescending((CategoryStatisticsObject c) => Math.Abs(c.getSum())).Take(3).ToList<CategoryStatisticsObject>();
                decimal topSumDec = 0m;
                List<string> names = new List<string>();
                foreach (CategoryStatisticsObject cat in topCats)
                {
                    double magnitude = Math.Abs(cat.getSum());
                    topSumDec += (decimal)magnitude;
                    names.Add(cat.PureCategoryName);
                }
                // The top three are divided by ExpTotal, not by the sum of the category totals, so
                // the share depends on how the two totals agree.
                decimal sharePercentDec = (topSumDec / ctx.ExpTotal) * 100m;
                int sharePercentRounded = (int)Math.Round(sharePercentDec);
                if (sharePercentDec < 50m)
                {
                    return new TipResult(false, "");
                }
                string joined = JoinCategoryNames(names);
                string template = this.GetRandomMessage(this._top3CatsDE, this._top3CatsEN);
                return new TipResult(true, string.Format(template, sharePercentRounded, joined));
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckTop3CategoriesShare failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Computes the top-1 and top-3 category shares of total expenses and derives tips when the concentration is high (few categories dominate) or low (broad distribution).
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A tip when the 1-3 top-sums are at extremes, otherwise an empty result.</returns>
        public TipResult CheckCategoryConcentrationIndex(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.CategoryStats == null || ctx.CategoryStats.Count == 0)
                {
                    return new TipResult(false, "");
                }
                if (ctx.ExpTotal <= 0m)
                {
                    return new TipResult(false, "");
                }
                List<double> absSums = new List<double>();
                foreach (CategoryStatisticsObject cat in ctx.CategoryStats)
                {
                    if (!IsExpenditureCategory(cat))
                    {
                        continue;
                    }
                    double magnitude = Math.Abs(cat.getSum());
                    if (magnitude <= 0.0)
                    {
                        continue;
                    }
                    absSums.Add(magnitude);
                }
                // At least five nonzero expenditure categories are required, so a handful of
                // categories is not reported as concentrated by default.
                if (absSums.Count < 5)
                {
                    return new TipResult(false, "");
                }
                // Sorting and then reversing puts the list in descending order. The two count
                // checks below always pass after the guard above.
                absSums.Sort();
                absSums.Reverse();
                double topSum1 = absSums[0];
                double topSum3 = topSum1;
                if (absSums.Count > 1)
                {
                    topSum3 += absSums[1];
                }
                if (absSums.Count > 2)
                {
                    topSum3 += absSums[2];
                }
                double totalForShares = (double)ctx.ExpTotal;
                int share1 = (int)Math.Round(topSum1 / totalForShares * 100.0);
                int share3 = (int)Math.Round(topSum3 / totalForShares * 100.0);

                // Concentration thresholds: high = few categories dominate; low = broad distribution
                if (share1 >= 30 || share3 >= 60)
                {
                    string template = this.GetRandomMessage(this._concentrationHighDE, this._concentrationHighEN);
                    return new TipResult(true, string.Format(template, share1, share3));
                }
                else if (share1 <= 15 && share3 <= 40)
                {
                    string template = this.GetRandomMessage(this._concentrationLowDE, this._concentrationLowEN);
                    return new TipResult(true, string.Format(template, share1, share3));
                }
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckCategoryConcentrationIndex failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Highlights the single largest expense category by amount-share (never by delta).
        /// Qualifies only if its share of total expenses is clearly noticeable (>= 20%) and
        /// it represents a meaningful amount (>= 250 currency units), to avoid trivial or picky notes.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A tip if there is a qualifying outstanding category, otherwise an empty result.</returns>
        public TipResult CheckOutstandingSingleCategoryByAmount(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.CategoryStats == null || ctx.CategoryStats.Count == 0)
                {
                    return new TipResult(false, "");
                }
                if (ctx.ExpTotal <= 0m)
                {
                    return new TipResult(false, "");
                }
                CategoryStatisticsObject topCategory = null;
                double topSum = 0.0;
                foreach (CategoryStatisticsObject cat in ctx.CategoryStats)
                {
                    if (!IsExpenditureCategory(cat))
                    {
                        continue;
                    }
                    double absSum = Math.Abs(cat.getSum());
                    // Only threshold on amount share, not on deltas
                    if (absSum > topSum)
                    {
                        topSum = absSum;
                        topCategory = cat;
                    }
                }
                if (topCategory == null || topSum <= 0.0)
                {
                    return new TipResult(false, "");
                }
                // topSum comes from a double and is converted to decimal. A non-finite sum would
                // throw here and end up in the catch below.
                decimal totalExpDec = ctx.ExpTotal;
                decimal topExpDec = (decimal)topSum;
                decimal topSharePercentDec = (topExpDec / totalExpDec) * 100m;
                int topSharePercent = (int)Math.Round(topSharePercentDec);

                // Minimum relevance: only flag categories that really stand out,
                // so the tip does not trigger for trivially small shares or tiny amounts.
                decimal minExpenseForRelevance = 100m;
                decimal minSharePercentForRelevance = 20m;
                decimal minAbsoluteAmountForRelevance = 250m;

                // Guard 1: Do not comment on trivially small total expenses at all (especially first-month scenarios)
                if (ctx.ExpTotal < minExpenseForRelevance)
                {
                    return new TipResult(false, "");
                }
                if (topSharePercentDec < minSharePercentForRelevance)
                {
                    return new TipResult(false, "");
                }
                // Guard 3: Require a meaningful absolute amount so the note is only shown
                // when it is genuinely interesting rather than for small line items
                if (topExpDec < minAbsoluteAmountForRelevance)
                {
                    return new TipResult(false, "");
                }

                // The amount is formatted with the current culture's decimal separator and "0.00";
                // the language only decides where the euro sign goes.
                string highlightedAmount = FormatAmount(topExpDec, this._languageId);
                string template = this.GetRandomMessage(this._outstandingCatDE, this._outstandingCatEN);
                return new TipResult(true, string.Format(template, topCategory.PureCategoryName, topSharePercent, highlightedAmount));
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckOutstandingSingleCategoryByAmount failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Compares the selected month's total expenses against the preceding months of the year history to detect if this month is among the top spending months.
        /// </summary>
        /// <param name="ctx">Data collection holding current state.</param>
        /// <returns>A tip if the selected month is in the top 2 (highest or second highest) expense months so far, otherwise an empty result.</returns>
        public TipResult CheckPeakMonthInYearHistory(SmartTipsContext ctx)
        {
            try
            {
                if (ctx.YearHistory == null)
                {
                    return new TipResult(false, "");
                }
                int selectedIndex = ctx.ReferenceDate.Month - 1;
                // selectedIndex is 0-based, so no peak is reported before March.
                if (selectedIndex < 2)
                {
                    // Avoid active comparison near the start of the year
                    return new TipResult(false, "");
                }
                double selectedSum = SafeAbs(ctx.YearHistory[selectedIndex].getExpendituresSum());
                if (selectedSum <= 0.0)
                {
                    return new TipResult(false, "");
                }
                // Build totals of the months before the selected month
                List<double> allSums = new List<double>();
                for (int i = 0; i < selectedIndex; i++)
                {
                    double s = SafeAbs(ctx.YearHistory[i].getExpendituresSum());
                    if (s > 0.0)
                    {
                        allSums.Add(s);
                    }
                }
                // At least two earlier months with spending are needed to form a top-two ranking.
                if (allSums.Count < 2)
                {
                    return new TipResult(false, "");
                }
                allSums.Sort();
                allSums.Reverse();
                double maxSum = allSums[0];
                double secondMax = allSums.Count > 1 ? allSums[1] : 0.0;

                // The month is within 2% of the highest earlier month. Example: against a maximum
                // of 1000, a value of 980 counts as the highest.
                bool isHighest = selectedSum >= maxSum * 0.98; // small tolerance for rounding
                // Reaching 98% of the second-highest earlier month is enough to report a peak, so
                // the month does not have to beat the maximum.
                bool isSecond = secondMax > 0.0 && selectedSum >= secondMax * 0.98;

                if (!isHighest && !isSecond)
                {
                    return new TipResult(false, "");
                }
                return new TipResult(true, this.GetRandomMessage(this._peakMonthDE, this._peakMonthEN));
            }
            catch (Exception ex)
            {
                this._exceptionHandler.logException("SmartTips: CheckPeakMonthInYearHistory failed: " + ex.ToString());
            }
            return new TipResult(false, "");
        }

        /// <summary>
        /// Represents the result of a smart tip evaluation, containing the active state and the message.
        /// </summary>
        public struct TipResult
        {
            /// <summary>
            /// Indicates if the tip is active/should be displayed.
            /// </summary>
            public bool IsActive;

            /// <summary>
            /// The message or hint that should be displayed to the user.
            /// </summary>
            public string Message;

            /// <summary>
            /// Initializes a new instance of the TipResult struct.
            /// </summary>
            /// <param name="isActive">Indicates whether the tip is active.</param>
            /// <param name="message">The message associated with this result.</param>
            public TipResult(bool isActive, string message)
            {
                this.IsActive = isActive;
                this.Message = message;
            }
        }

        private class CategoryAnomaly
        {
            public CategoryStatisticsObject CatObj;
            public double DeltaPercent;
            public double AbsoluteImpact;
            public bool IsSpike;
        }
        /// <summary>
        /// Checks whether a category node corresponds to a real expenditure category (e.g. "Expenditures ...").
        /// Filters out any non-expense categories if any are defined in the future.
        /// </summary>
        /// <param name="cat">The category object to check.</param>
        /// <returns>True when the category represents an expenditure category, otherwise false.</returns>
        private bool IsExpenditureCategory(CategoryStatisticsObject cat)
        {
            if (cat == null || string.IsNullOrEmpty(cat.getName()))
            {
                return false;
            }
            // The comparison uses the label in the current UI language with the culture's
            // StartsWith rules, so category names must be built with the same localized prefix.
            string expendituresLabel = SOLVARA.Languages.Dictionary.getWord("expenditures");
            return cat.getName().StartsWith(expendituresLabel);
        }

    }
}
