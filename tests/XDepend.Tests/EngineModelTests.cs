using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalroRix.CodeStructureContainer.JavaProvider;
using GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider;
using NDepend.Attributes;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // The engine links what a platform built (here by hand, with the Java platform's own nodes)
    // under one application, in packages named after the types, and computes the metrics from it.
    public class EngineModelTests
    {
        /// <summary>
        /// Each call takes a new temporary directory and sets the Java provider's static input to
        /// it, so the provider always sees the project created last.
        /// </summary>
        static NodeAssemblyAnalyzed NewProject(out PlatformAnalysisInput input)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            input = new PlatformAnalysisInput(new[] { "Directory:" + dir }, new List<IAbsoluteDirectoryPath>(), dir.ToAbsoluteDirectoryPath(), new AnalysisLogger());
            JavaProviderImpl.s_pIn = input;
            return new NodeAssemblyAnalyzed(dir);
        }

        static NodeApplication Link(NodeAssemblyAnalyzed project, PlatformAnalysisInput input)
        {
            // The second pass runs before the project is handed to the output that NodeApplication
            // links.
            project.secondPass();
            var output = new PlatformAnalysisOutput(new List<NodeProjectForAnalysis> { project }, new Dictionary<CodeRuleAttribute, NodeBase>(), 0, false);
            return new NodeApplication(output, input.IdGenerator);
        }

        [Fact]
        public void LinkingPutsTypesInPackagesAndLiftsMethodCallsToTypeCoupling()
        {
            var project = NewProject(out var input);
            var a = new NodeTypeAnalyzed("shop.orders.Order", "");
            var b = new NodeTypeAnalyzed("shop.util.Money", "");
            var c = new NodeTypeAnalyzed("shop.orders.Invoice", "");
            foreach (var t in new[] { a, b, c }) t.SetAssemblyParent(project);
            var total = a.AddMethod("shop.orders.Order.total()", "total()");
            var add = b.AddMethod("shop.util.Money.add(shop.util.Money)", "add(Money)");
            var print = c.AddMethod("shop.orders.Invoice.print()", "print()");
            // Both Order.total() and Invoice.print() call Money.add(), which gives Money two user
            // types.
            total.AddNodeThatIUse(add);
            print.AddNodeThatIUse(add);
            var tax = a.AddMethod("shop.orders.Order.tax()", "tax()");
            tax.SetBooleanAttribute(BooleanAttributes1.IsPublic);
            c.SetBaseClass(a);
            print.AddNodeThatIUse(tax);
            var rate = a.AddMethod("shop.orders.Order.rate()", "rate()");
            print.AddNodeThatIUse(rate);

            var app = Link(project, input);

            Assert.Same(app, total.ParentCodeBase);
            // The names are sorted first because the order of app.Packages is not what is tested.
            Assert.Equal(new[] { "shop.orders", "shop.util" }, app.Packages.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("shop.orders", total.ParentPackage.Name);
            // Money is used by Order and Invoice, so TypeCa = 2. Order uses Money only, since its
            // own tax() and rate() do not count, so TypeCe = 1.
            Assert.Equal(2u, b.TypeCa);
            Assert.Equal(1u, a.TypeCe);
            var orders = (NodePackage)app.Packages.Single(p => p.Name == "shop.orders");
            // No type outside shop.orders uses it, so Ca = 0. Its only outside dependency is
            // shop.util, so Ce = 1. Invoice's calls to Order stay inside the package.
            Assert.Equal(0u, orders.TypeCa);
            Assert.Equal(1u, orders.TypeCe);
            Assert.Contains(orders, ((NodePackage)b.ParentPackage).PackagesUsingMe);
            // Invoice derives from Order: Order's public tax() used only from Invoice could be protected, its package-private rate() not.
            Assert.Equal((true, false, false), (tax.CouldBeProtected, add.CouldBeProtected, rate.CouldBeProtected));

            // A scope (as the settings save it) holds its elements by kind, full name and project.
            app.Scopes["Orders"] = new List<string> { "Code:N:shop.orders:P:" + project.m_Name };
            // The scope string is "Code:N:", then the namespace, then ":P:" and the project name.
            // Methods of types in that namespace are in the scope.
            Assert.True(total.IsInScope("Orders"));
            Assert.False(add.IsInScope("Orders"));
            // "Solution" covers add() even though it was never added to Scopes.
            Assert.True(add.IsInScope("Solution"));
        }

        [Fact]
        public void LcomCountsTheFieldsEachMethodUses()
        {
            var project = NewProject(out var input);
            var t = new NodeTypeAnalyzed("shop.Cart", "");
            t.SetAssemblyParent(project);
            var items = t.AddField("items");
            var owner = t.AddField("owner");
            var m1 = t.AddMethod("shop.Cart.add(int)", "add(int)");
            var m2 = t.AddMethod("shop.Cart.clear()", "clear()");
            m1.AddNodeThatIUse(items);
            m2.AddNodeThatIUse(items);
            m2.AddNodeThatIUse(owner);

            Link(project, input);

            // sum(MF) = 2 (items) + 1 (owner) = 3; LCOM = 1 - 3 / (2 * 2); LCOMHS = (2 - 3 / 2) / (2 - 1).
            Assert.Equal(0.25f, t.LCOM);
            Assert.Equal(0.5f, t.LCOMHS);
        }
    }
}
