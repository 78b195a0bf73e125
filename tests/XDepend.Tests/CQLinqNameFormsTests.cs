using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalroRix.CodeStructureContainer.JavaProvider;
using GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider;
using NDepend.Attributes;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // The forms of the query texts that name a code element (t.DeriveFrom("N.T"), m.CreateA("N.T"),
    // t.IsUsing("N.T")) on a hand-built model: Circle derives from Shape, Drawing.make() creates a
    // Circle, and Circle.area() reads Circle.radius (a use inside Circle, not of Circle by itself).
    public class CQLinqNameFormsTests
    {
        static List<string> Names(string query, ICodeBase codeBase)
        {
            var compiled = CQLinqCompiler.Compile(query, codeBase, null);
            Assert.True(!compiled.HasErrors, compiled.QueryCompiledError?.Errors.FirstOrDefault()?.Description);
            var result = CQLinqRunner.Execute(compiled.QueryCompiledSuccess, new QueryExecutionContext(codeBase) { JustMyCode = codeBase.Application });
            Assert.True(result.Status == QueryExecutionStatus.Success, result.Exception?.ToString());
            return result.SuccessResult.Records.Select(r => ((ICodeElement)r[0].m_UntypedValue).Name).OrderBy(n => n).ToList();
        }

        [Fact]
        public void NameFormsFindDerivedAndCreatingCodeAndNoTypeUsesItself()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            var input = new PlatformAnalysisInput(new[] { "Directory:" + dir }, new List<IAbsoluteDirectoryPath>(), dir.ToAbsoluteDirectoryPath(), new AnalysisLogger());
            JavaProviderImpl.s_pIn = input;
            var project = new NodeAssemblyAnalyzed(dir);
            var shape = new NodeTypeAnalyzed("geo.Shape", "");
            var circle = new NodeTypeAnalyzed("geo.Circle", "");
            var drawing = new NodeTypeAnalyzed("geo.Drawing", "");
            foreach (var t in new[] { shape, circle, drawing }) t.SetAssemblyParent(project);
            circle.SetBaseClass(shape);
            var constructor = circle.AddMethod("geo.Circle.Circle()", "Circle()");
            circle.AddMethod("geo.Circle.area()", "area()").AddNodeThatIUse(circle.AddField("radius"));
            drawing.AddMethod("geo.Drawing.make()", "make()").AddNodeThatIUse(constructor);
            project.secondPass();
            var app = new NodeApplication(new PlatformAnalysisOutput(new List<NodeProjectForAnalysis> { project }, new Dictionary<CodeRuleAttribute, NodeBase>(), 0, false), input.IdGenerator);

            Assert.Equal(new[] { "Circle" }, Names("from t in Types where t.DeriveFrom(\"geo.Shape\") select new { t, Depth = t.DepthOfDeriveFrom(\"geo.Shape\") }", app));
            Assert.Equal(new[] { "make()" }, Names("from m in Methods where m.CreateA(\"geo.Circle\") select m", app));
            Assert.Equal(new[] { "Drawing" }, Names("from t in Types where t.IsUsing(\"geo.Circle\") select t", app));
            // The editor asks for completions while such a call is being typed.
            Assert.NotNull(new NDepend.Core.CodeQueryImpl.TopLevelImpl.QueryManagerImpl().GenerateCompletionItems("from t in Types where t.DeriveFrom(", 35));
        }
    }
}
