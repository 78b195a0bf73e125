/*
 * Defines trend-metric storage: a store that lists which years hold values, loads the history for
 * chosen years, and saves or removes the metric values recorded for a date, with an optional
 * label. The loaded history is exposed both per metric and per date, along with the labels keyed
 * by date.
 */
using System;
using System.Collections.Generic;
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
	namespace Trend
	{
		/// <summary>
		/// None is 0; Default is an alias of VersionMajorMinor.
		/// </summary>
		public enum TrendMetricsLogLabel
		{
			None,
			VersionMajor,
			VersionMajorMinor,
			VersionMajorMinorBuild,
			VersionMajorMinorBuildRevision,
			Default = VersionMajorMinor,
		}
		public interface ITrendStore
		{
			IEnumerable<uint> GetYearsContainingValuesDescending();

			DateTime? GetDateOfMostRecentSave();
			/// <summary>
			/// Takes years as uint, the same element type GetYearsContainingValuesDescending
			/// returns, so that result can be passed straight in.
			/// </summary>
			IHistoryData Load(IEnumerable<uint> years);

			void SaveMetricValues(DateTime date, IEnumerable<MetricValue> metricsValues, string label);
			void SaveMetricValues(DateTime date, IEnumerable<MetricValue> metricsValues);
			/// <summary>
			/// Removal is keyed only by the date, the same value given to SaveMetricValues.
			/// </summary>
			void RemoveMetricValues(DateTime date);
		}


		public interface IHistoryData
		{
			IEnumerable<uint> YearsDescending { get; }
			IDictionary<string, IMetricHistory> MetricsHistories { get; }
			SortedDictionary<DateTime, string> DatedLabels { get; }
			NDepend.Helpers.IReadOnlyList<DatedValues> DatedValuesDescending { get; }
		}

		public interface IMetricHistory
		{
			Metric Metric { get; }
			NDepend.Helpers.IReadOnlyList<DatedValue> DatedValuesDescending { get; }
		}
		public enum SerieChartType
		{
			Line = 0,
			Area = 1,
		}
	}
}
