/*
 * Defines the technical-debt vocabulary: ordered severity and rating scales, placeholder tags for
 * debt format strings, and a formatter contract. The formatter turns durations, Debt and
 * AnnualInterest values into money, man-day, man-month and man-year figures, strings, ratings,
 * ratios and severities. Most numeric conversions come in a plain and a nullable overload, and the
 * duration forms also have integer versions that pass back the remainder through out parameters.
 */
using System;
using NDepend;
using NDepend.TechnicalDebt;
using NDepend.Trend;
using NDepend.CodeToCQLinq;
using NDepend.CodeModel;
using NDepend.Issue;
using NDepend.CQLinq;
using NDepend.CQLinq.Helpers;
using NDepend.Reflection;
using NDepend.Path;
using NDepend.Project;
using NDepend.Util;
using NDepend.Context;
using NDepend.Helpers;
using NDepend.Windows;

namespace NDepend
{
	namespace TechnicalDebt
	{
		/// <summary>
		/// Values rise from Low at 0 to Blocker at 4, so numeric comparison follows the severity
		/// order.
		/// </summary>
		public enum Severity
		{
			Low = 0,
			Medium = 1,
			High = 2,
			Critical = 3,
			Blocker = 4,

		}
		/// <summary>
		/// A is 0 through E at 4, so ratings compare in letter order.
		/// </summary>
		public enum DebtRating
		{
			A = 0,
			B = 1,
			C = 2,
			D = 3,
			E = 4
		}
		/// <summary>
		/// Each tag opens and closes with '$', so a shorter tag such as "$ManDay$" cannot match
		/// inside a longer one such as "$ManDayDouble$".
		/// </summary>
		public static class DebtStringFormat
		{
			public const string TAG_MONEY = "$Money$";
			public const string TAG_MONEY_DETAILLED = "$MoneyDetailled$";
			public const string TAG_MAN_DAY_DOUBLE = "$ManDayDouble$";
			public const string TAG_MAN_DAY_DETAILLED = "$ManDayDetailled$";
			public const string TAG_MAN_DAY = "$ManDay$";
			public const string TAG_MAN_MONTH_DOUBLE = "$ManMonthDouble$";
			public const string TAG_MAN_MONTH_DETAILLED = "$ManMonthDetailled$";
			public const string TAG_MAN_MONTH = "$ManMonth$";
			public const string TAG_MAN_YEAR_DOUBLE = "$ManYearDouble$";
			public const string TAG_MAN_YEAR_DETAILLED = "$ManYearDetailled$";
			public const string TAG_MAN_YEAR = "$ManYear$";
		}

		public interface IDebtFormatter
		{
			DebtSettings DebtSettings { get; }

			string ToString(TimeSpan duration);
			string ToString(TimeSpan duration, string format);	

			double ToMoney(TimeSpan duration);
			double? ToMoney(TimeSpan? duration);
			double ToMoney(Debt debt);
			double? ToMoney(Debt? debt);
			double ToMoney(AnnualInterest annualInterest);
			double? ToMoney(AnnualInterest? annualInterest);
			string ToMoneyString(TimeSpan duration);
			string ToMoneyStringDetailled(TimeSpan duration);

			double ToManDay(TimeSpan duration);
			double? ToManDay(TimeSpan? duration);
			double ToManDay(Debt debt);
			double? ToManDay(Debt? debt);
			double ToManDay(AnnualInterest annualInterest);
			double? ToManDay(AnnualInterest? annualInterest);
			/// <summary>
			/// Returns the whole number of days and passes back the leftover time through the out
			/// parameter.
			/// </summary>
			int ToManDay(TimeSpan duration, out TimeSpan residualHoursMinutesSeconds);
			string ToManDayString(TimeSpan duration);
			string ToManDayStringDetailled(TimeSpan duration);			

			double ToManMonth(TimeSpan duration);
			double? ToManMonth(TimeSpan? duration);
			double ToManMonth(Debt debt);
			double? ToManMonth(Debt? debt);
			double ToManMonth(AnnualInterest annualInterest);
			double? ToManMonth(AnnualInterest? annualInterest);
			/// <summary>
			/// Splits one step further than ToManDay: whole months returned, then leftover whole
			/// days, then leftover time.
			/// </summary>
			int ToManMonth(TimeSpan duration, out int residualDays, out TimeSpan residualHoursMinutesSeconds);
			string ToManMonthString(TimeSpan duration);
			string ToManMonthStringDetailled(TimeSpan duration);			

			double ToManYear(TimeSpan duration);
			double? ToManYear(TimeSpan? duration);
			double ToManYear(Debt debt);
			double? ToManYear(Debt? debt);
			double ToManYear(AnnualInterest annualInterest);
			double? ToManYear(AnnualInterest? annualInterest);
			int ToManYear(TimeSpan duration, out int residualDays, out TimeSpan residualHoursMinutesSeconds);
			string ToManYearString(TimeSpan duration);
			string ToManYearStringDetailled(TimeSpan duration);		

			/// <summary>
			/// The rating, cost and ratio methods take the code element as well as the debt, so the
			/// result depends on the element and not on the amount alone. Their results are
			/// nullable, so callers must handle null.
			/// </summary>
			DebtRating? ToDebtRating(Debt debt, ICodeElement codeElement);	
			Debt? CostToReachRating(Debt debt, ICodeElement codeElement, DebtRating ratingToReach);	
			Debt? CostToReachBetterRating(Debt debt, ICodeElement codeElement);	

			double? ToDebtRatio(Debt debt, ICodeElement codeElement);
			string ToDebtRatioString(Debt debt, ICodeElement codeElement);

			/// <summary>
			/// ToSeverity and AnnualInterestThreshold convert between severity and annual interest
			/// in opposite directions.
			/// </summary>
			Severity ToSeverity(AnnualInterest annualInterest);

			AnnualInterest AnnualInterestThreshold(Severity severity);
			TimeSpan? EffortToDevelop(ICodeElement codeElement);
		}
	}
}
