/*
 * Mutable struct grouping a reference date, decimal income, expense and balance totals, and two
 * statistics collections.
 */
using System;
using System.Collections.Generic;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Statistics;

namespace MyMicroBalance.UserInterface.Statistics {
    public struct SmartTipsContext {
 
        public DateTime ReferenceDate;
        public decimal  IncomeTotal;
        public decimal  IncomeReg;
        public decimal  ExpTotal;
        public decimal  ExpReg;
        public decimal  ExpVar;
        public decimal  Balance;
        /// <summary>
        /// A default instance leaves this list and YearHistory null.
        /// </summary>
        public List<CategoryStatisticsObject> CategoryStats;
        public MonthStatisticsObject[]        YearHistory;
    }
}
