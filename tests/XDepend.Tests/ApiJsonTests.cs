using System.Collections.Generic;
using System.Text.Json;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;
using GalveNo.API.Query;
using Xunit;

namespace XDepend.Tests
{
    // The server sends query results to the browser client as JSON through AppJsonContext
    // (ExecuteQueryResponse); the client reads them back with the same context.
    public class ApiJsonTests
    {
        [Fact]
        public void QueryResultComesBackWholeThroughAppJsonContext()
        {
            var node = new NodeBaseProxy { Id = 7, ParentId = 3, Name = "Parse", KindOfNode = KindOfElement.MethodPublicStatic };
            var row = new CCQueryRowResult { NodeProxy = node };
            // The column dictionaries are keyed by column index, so only columns 1, 2 and 3 are
            // filled and each kind must keep its own index across the round trip.
            row.StringColumns[1] = "text";
            row.NumberColumns[2] = 12.5;
            row.ListColumns[3] = new List<NodeBaseProxy> { node };
            var result = new CCQueryResult { QueryStatus = QueryStatus.SyntaxError, KindofMatch = RecordCellType2.Method };
            result.Columns.Add("methods");
            result.Rows.Add(row);
            result.Parents[3] = new NodeBaseProxy { Id = 3, Name = "Parser", KindOfNode = KindOfElement.TypePublicClass };
            result.Errors = new List<QueryCompilationError> { new QueryCompilationError("; expected", 2) };

            string json = JsonSerializer.Serialize(result, AppJsonContext.Default.CCQueryResult);
            var back = JsonSerializer.Deserialize(json, AppJsonContext.Default.CCQueryResult);

            Assert.Equal(QueryStatus.SyntaxError, back.QueryStatus);
            Assert.Equal(RecordCellType2.Method, back.KindofMatch);
            var backRow = Assert.Single(back.Rows);
            Assert.Equal("Parse", backRow.NodeProxy.Name);
            Assert.Equal(KindOfElement.MethodPublicStatic, backRow.NodeProxy.KindOfNode);
            Assert.Equal("text", backRow.GetLabel(1, back));
            Assert.Equal(12.5, backRow.NumberColumns[2]);
            Assert.Equal(7, Assert.Single(backRow.ListColumns[3]).Id);
            // Parents is keyed by ParentId, so the row's ParentId of 3 must still find the parent
            // after deserialisation.
            Assert.Equal("Parser", back.Parents[backRow.NodeProxy.ParentId].Name);
            var error = Assert.Single(back.Errors);
            Assert.Equal(("; expected", 2), (error.Message, error.Line));
        }

        // The call graph reads the distance maps of GetFullNodeDependencies, keyed by node, and
        // finds the cycles among their keys: both must survive the WebSocket.
        [Fact]
        public void DependencyDistancesKeyedByNodeCrossTheWire()
        {
            var used = new NodeBaseProxy { Id = 4, Name = "Order" };
            var result = new NodeDependenciesResult();
            // The dictionary is keyed by a node object, which JSON can only hold as a property
            // name.
            result.UsedDistances[used] = 2;
            result.DirectCycles.Add(used);

            string json = JsonSerializer.Serialize(result, AppJsonContext.Default.NodeDependenciesResult);
            var back = JsonSerializer.Deserialize(json, AppJsonContext.Default.NodeDependenciesResult);

            var pair = Assert.Single(back.UsedDistances);
            Assert.Equal(("Order", 2), (pair.Key.Name, pair.Value));
            // Contains compares by equality. The key and the cycle entry come back as separate
            // objects, so they must still compare equal after the round trip.
            Assert.Contains(pair.Key, back.DirectCycles);
        }

        // The client dispatches the server's frames on the JSON names "event" and "data".
        [Fact]
        public void NotificationCarriesItsEventUnderTheWireName()
        {
            // The @ is needed because event is a C# keyword. The member must still be written
            // under the plain JSON name "event".
            var notification = new RequestNotification { type = "notification", @event = "IssuesComputed", data = "{}" };

            using var doc = JsonDocument.Parse(JsonSerializer.Serialize(notification, AppJsonContext.Default.RequestNotification));

            Assert.Equal("IssuesComputed", doc.RootElement.GetProperty("event").GetString());
            Assert.Equal("{}", doc.RootElement.GetProperty("data").GetString());
        }
    }
}
