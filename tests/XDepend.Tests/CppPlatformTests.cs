using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxlaVel.Platform.Cpp;
using IxlaVel.Platform.HigherLevel;
using NDepend.AnalysisImpl;
using NDepend.CodeModel;
using NDepend.Core.AnalysisBase;
using NDepend.Core.Results;
using NDepend.Core.CodeModelImpl;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // The C/C++ platform parses the sample (two namespaces, a class hierarchy, free functions and
    // calls, a header found only through the include paths, a method only under a define) with
    // libclang and builds the model the engine links. The project is a folder, or a CMake
    // compilation database that gives each file its include paths and defines.
    public class CppPlatformTests
    {
        static string Sample()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "XDepend.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            return Path.Combine(root, "tests/Samples/CppSample");
        }

        [Fact]
        public void GoBuildsTheSampleModel()
        {
            string sample = Sample(), build = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(build + "/compile_commands.json", "[" + string.Join(",", new[] { "app/Drawing.cpp", "app/main.cpp", "shapes/Shape.cpp" }.Select(f =>
                "{\"directory\": \"" + sample + "/shapes\", \"file\": \"../" + f + "\", \"command\": \"c++ -DWITH_PERIMETER -I ../include -o x.o -c ../" + f + "\"}")) + "]");
            var log = new List<string>();
            PlatformAnalysisInput Input() => new PlatformAnalysisInput(new[] { build + "/compile_commands.json" }, new List<IAbsoluteDirectoryPath>(), build.ToAbsoluteDirectoryPath(), new AnalysisLogger());
            var input = Input();
            input.AnalysisLogger.OnLog += (category, message) => log.Add(message);
            // The registered platform runs every analysis: the second one starts anew.
            var provider = new CppProviderImpl();
            provider.Go(Input());
            var app = new NodeApplication(provider.Go(input), input.IdGenerator);

            Assert.Empty(log);
            IType Type(string name) => app.Types.Single(t => t.FullName == name);
            IMethod Method(string name) => app.Methods.Single(m => m.FullName == name);
            var shape = Type("geo.Shape");
            Assert.True(shape.IsAbstract);
            Assert.Equal(6u, shape.SourceDecls.Single().Line);
            Assert.Same(shape, Type("geo.Circle").BaseClass);
            Assert.True(((NodeBase)Type("geo.Square")).IsStructure);
            Assert.Contains(Method("geo.Square.perimeter()"), Type("geo.Square").Methods);
            Assert.Equal(new[] { "app", "geo" }, app.Packages.Select(p => p.Name).Where(n => n != "").OrderBy(n => n));

            var totalArea = Method("app.Drawing.totalArea(double)");
            Assert.Equal(new uint[] { 15, 11 }, totalArea.SourceDecls.Select(d => d.Line));
            Assert.Equal((4u, 3u, 2u), (totalArea.NbLinesOfCode.Value, (uint)totalArea.CyclomaticComplexity.Value, totalArea.NbLinesOfComment.Value));
            Assert.Same(Method("geo.Shape.area()"), totalArea.MethodsCalled.Single());
            Assert.Equal(3, (int)Method("app.Drawing.add(geo::Shape *)").CyclomaticComplexity);
            Assert.Contains(shape, Type("app.Drawing").TypesUsed);

            // Free functions go in a type named after the file that defines them.
            var square = Method("geo.Shape.cpp.square(double)");
            Assert.Equal(new[] { "geo.Circle.area()", "geo.Square.area()" }, square.MethodsCallingMe.Select(m => m.FullName).OrderBy(n => n));
            var run = Method("main.cpp.run()");
            Assert.True(run.IsPrivate && run.IsStatic);
            Assert.True(run.CreateA(Type("geo.Circle")));
        }

        // A project in src/ and include/, its compilation database in build/ (include path ../include
        // and a third-party folder outside the project) with a generated header and CMake's compiler check,
        // build output that is no project code.
        static (NodeApplication, List<string>) Analyze(Func<string, string> entry)
        {
            string root = Directory.CreateTempSubdirectory().FullName, outside = Directory.CreateTempSubdirectory().FullName;
            foreach (var dir in new[] { "src", "include", "build/CMakeFiles/CompilerIdCXX" }) Directory.CreateDirectory(Path.Combine(root, dir));
            File.WriteAllText(root + "/build/CMakeFiles/CompilerIdCXX/CMakeCXXCompilerId.cpp", "int main() { return 0; }");
            File.WriteAllText(outside + "/Outside.h", "namespace ext { class Outside {}; }");
            File.WriteAllText(root + "/include/Animal.h", "namespace zoo { class Animal { public: virtual int legs() const = 0; };\nclass Dog : public Animal { public: int legs() const override { return 4; } }; }");
            File.WriteAllText(root + "/src/main.cpp", "#include \"Animal.h\"\nint main() { zoo::Dog dog; return dog.legs(); }");
            File.WriteAllText(root + "/build/Version.h", "struct Version { int major; };");
            File.WriteAllText(root + "/build/compile_commands.json", "[{\"directory\": \"" + root + "/build\", \"file\": \"../src/main.cpp\", \"command\": \"c++ -I ../include -I" + outside + " -c ../src/main.cpp\"}]");
            var input = new PlatformAnalysisInput(new[] { entry(root) }, new List<IAbsoluteDirectoryPath>(), root.ToAbsoluteDirectoryPath(), new AnalysisLogger());
            var log = new List<string>();
            input.AnalysisLogger.OnLog += (category, message) => log.Add(message);
            return (new NodeApplication(new CppProviderImpl().Go(input), input.IdGenerator), log);
        }

        [Fact]
        public void CompilationDatabaseProjectHoldsItsFilesAndTheHeadersOfTheirFoldersAndIncludePaths()
        {
            var (app, log) = Analyze(root => root + "/build/compile_commands.json");

            Assert.Empty(log);
            var dog = app.Types.Single(t => t.FullName == "zoo.Dog");
            Assert.Equal("zoo.Animal", dog.BaseClass.FullName);
            Assert.Contains(dog.Methods.Single(m => m.Name == "legs()"), app.Methods.Single(m => m.Name == "main()").MethodsCalled);
            Assert.Equal(new[] { "main.cpp", "zoo.Animal", "zoo.Dog" }, app.Types.Select(t => t.FullName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void AFolderOfHeadersAloneIsCpp()
        {
            var (app, log) = Analyze(root => "Directory:" + root + "/include");

            Assert.Empty(log);
            Assert.Equal(new[] { "zoo.Animal", "zoo.Dog" }, app.Types.Select(t => t.FullName).OrderBy(n => n));
        }

        [Fact]
        public void CdprojIsAnalysedByThePlatformInitCppRegisters()
        {
            string sample = Sample(), dir = Directory.CreateTempSubdirectory().FullName, file = Path.Combine(dir, "sample.cdproj");
            File.WriteAllText(file, "<NDepend AppName=\"CppSample\" Platform=\"Cpp\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir>" +
                "<Projects><Name>Directory:" + sample + "</Name></Projects><Dirs><Dir>" + sample + "/include</Dir></Dirs><CppStandard>C++98</CppStandard></NDepend>");
            InitCpp.Go();

            var logger = new AnalysisLogger();
            var log = new List<string>();
            logger.OnLog += (category, message) => log.Add(message);
            int exit = new InProcessAnalysis().Analyze(file.ToAbsoluteFilePath(), logger, out var resultRef);

            Assert.True(exit == InProcessAnalysis.ExitSuccess, string.Join("\n", log));
            // The standard is the project's: C++98 has no override, nullptr nor member initializers.
            Assert.Contains(log, m => m.Contains("'nullptr'"));
            var codeBase = AnalysisResultStore.Load(resultRef.AnalysisResultFilePath);
            // Drawing.cpp defines methods only; config.h declares nothing.
            Assert.Equal(5, NDepend.Data.Providers.MetricsProvider.LoadMetricsFromFolder(dir + "/out/TrendMetrics").Single().MetricsValues["# Source Files"]);
            Assert.Contains("geo.Shape.area()", codeBase.Methods.Single(m => m.FullName == "app.Drawing.totalArea(double)").MethodsCalled.Select(m => m.FullName));
        }
    }
}
