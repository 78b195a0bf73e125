// Stand-in for the engine's query result export (NDepend.UI.Shared.QueryResult, .Export, .Logical and
// NDepend.Core.APIAugmented): the statistics of a result, its rows formatted as text, and the
// document (CSV, HTML, text or XML) a result is exported to. Also declares the namespaces the query
// executor imports and takes no type from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using NDepend.Base;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult;
using NDepend.Path;
using NDepend.UI.Shared.QueryResult;
using NDepend.UI.Top.KernelImpl;

namespace NDepend.Core.APIAugmented
{
    public enum EventSender
    {
        QueryResultExpanded,
    }
}

namespace NDepend.UI.Shared.QueryResult
{
    /// <summary>A statistic of a numeric column: its name and the sum, average, min and max of its values.</summary>
    public sealed class Statistic
    {
        public string ColumnName { get; internal set; }
        public double Sum { get; internal set; }
        public double Average { get; internal set; }
        public double Min { get; internal set; }
        public double Max { get; internal set; }
    }

    public sealed class QueryResultContext
    {
        public QueryResultContext(Kernel kernel, IList<Statistic> statistics, NDepend.Core.APIAugmented.EventSender sender, bool showSeverityIconWithInterest, QueryRelyOn relyOn)
        {
            Statistics = statistics;
        }

        public IList<Statistic> Statistics { get; }
    }
}

namespace NDepend.UI.Shared.QueryResult.Logical
{
    /// <summary>The rows of a result as text: the column names, then one line of cell texts per record.</summary>
    public sealed class QueryResultContentFormatted
    {
        public QueryResultContentFormatted(IQueryExecutionSuccessResultInternal result, QueryResultContext context)
        {
            Result = result;
            Context = context;
            ColumnsNames = result.IsSingleScalarResult ? new List<string> { "Value" } : result.ColumnsNames.ToList();
            Rows = result.IsSingleScalarResult
                ? new List<string[]> { new[] { result.SingleScalarValue?.ToString() ?? result.QualityGateStatus.ToString() } }
                : result.Records.Select(r => Enumerable.Range(0, r.RecordArity).Select(i => CellText(r[i])).ToArray()).ToList();
        }

        public IQueryExecutionSuccessResultInternal Result { get; }
        public QueryResultContext Context { get; }
        public List<string> ColumnsNames { get; }
        public List<string[]> Rows { get; }

        static string CellText(RecordCellValue cell)
        {
            switch (cell.m_UntypedValue)
            {
                case null: return "";
                case ICodeElement element: return element.FullName;
                case System.Collections.IEnumerable seq when !(seq is string): return string.Join(", ", seq.Cast<object>().Select(o => o is ICodeElement e ? e.FullName : o?.ToString()));
                default: return cell.m_UntypedValue.ToString();
            }
        }
    }
}

namespace NDepend.UI.Shared.QueryResult.Export
{
    using NDepend.UI.Shared.QueryResult.Logical;

    public enum OpenDocumentOnQueryResult
    {
        Aggregate,
    }

    public static class QueryResultExporter
    {
        /// <summary>Writes the result into QueryResult.(csv|html|txt|xml) beside the project file; the file's path is shown in an info message.</summary>
        public static void ExportSingleQueryResultToDocument(QueryResultContentFormatted result, GalveNo.API.ExportToWhat exportToWhat, string title, IAbsoluteFilePath projectFilePath, IMessageBoxShower messageBoxShower, OpenDocumentOnQueryResult open)
        {
            var sb = new StringBuilder();
            string E(string s) => WebUtility.HtmlEncode(s);
            switch (exportToWhat)
            {
                case GalveNo.API.ExportToWhat.CSV:
                    foreach (var line in new[] { result.ColumnsNames.ToArray() }.Concat(result.Rows)) sb.AppendLine(string.Join(",", line.Select(c => "\"" + c.Replace("\"", "\"\"") + "\"")));
                    break;
                case GalveNo.API.ExportToWhat.HTML:
                    sb.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>").Append(E(title)).Append("</title></head><body><table><tr>");
                    foreach (var c in result.ColumnsNames) sb.Append("<th>").Append(E(c)).Append("</th>");
                    sb.Append("</tr>");
                    foreach (var row in result.Rows) sb.Append("<tr>").Append(string.Concat(row.Select(c => "<td>" + E(c) + "</td>"))).Append("</tr>");
                    sb.Append("</table></body></html>");
                    break;
                case GalveNo.API.ExportToWhat.XML:
                    sb.Append(new XElement("QueryResult", new XAttribute("Title", title ?? ""),
                        result.Rows.Select(row => new XElement("Row", row.Select((c, i) => new XElement("Cell", new XAttribute("Column", result.ColumnsNames.ElementAtOrDefault(i) ?? ""), c))))));
                    break;
                default:
                    foreach (var line in new[] { result.ColumnsNames.ToArray() }.Concat(result.Rows)) sb.AppendLine(string.Join("\t", line));
                    break;
            }
            var dir = projectFilePath?.ParentDirectoryPath?.ToString() ?? System.IO.Path.GetTempPath();
            var file = System.IO.Path.Combine(dir, "QueryResult." + exportToWhat.ToString().ToLower());
            File.WriteAllText(file, sb.ToString());
            messageBoxShower?.ShowInfo("The query result is exported to {" + file + "}.");
        }
    }
}

namespace NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult
{
    public static partial class QueryExecutionResultHelper
    {
        /// <summary>One statistic per numeric column of the records (after the first, the element column).</summary>
        public static IList<Statistic> ComputeListOfStatistics(IQueryExecutionSuccessResultInternal result)
        {
            var statistics = new List<Statistic>();
            if (result.IsSingleScalarResult || result.Records.Count == 0) return statistics;
            for (int i = 1; i < result.ColumnsNames.Count; i++)
            {
                var values = result.Records.Select(r => r[i].m_UntypedValue).Where(v => v is IConvertible && !(v is string) && !(v is bool) && !(v is Enum)).Select(Convert.ToDouble).ToList();
                if (values.Count == 0) continue;
                statistics.Add(new Statistic { ColumnName = result.ColumnsNames[i], Sum = values.Sum(), Average = values.Average(), Min = values.Min(), Max = values.Max() });
            }
            return statistics;
        }
    }
}

// Imported by the query executor and the message box shower; no type is taken from them.
namespace NDepend.Core.CodeQueryImpl.InternalAPI.Completion { }
namespace NDepend.Product.BackgroundWork { }
namespace NDepend.UI.Base.Latch { }
namespace NDepend.UI.Panels.QueryEdit.Controls { }
namespace NDepend.Log.Api { }
namespace QueryAPI { }
namespace XDepend.Common.Helpers { }
namespace XDepend.Common.Service { }
namespace XDepend.Core.APIAugmented.CAQLExecution { }
namespace XDepend.Core.CAQL.API { }
namespace XDepend.Core.CAQL.Compilation { }
namespace XDepend.Core.ExtensionMethods { }
namespace XDepend.Core.ServiceInterface { }
namespace XDepend.QueryAPI.Client { }
namespace XDependServer.Source.Kernel.Engine { }
