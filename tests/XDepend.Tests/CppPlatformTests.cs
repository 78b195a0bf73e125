using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.Results;
using NDepend.Data.Providers;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // The C/C++ platform parses the projects of a .cdproj with libclang and builds the model the
    // engine links. A project is a folder, or a CMake compilation database that gives each file its
    // include paths and defines.
    public class CppPlatformTests
    {
        // A C++98 project of three: the sample (two namespaces, a class hierarchy, free functions and
        // calls, a header found only through the include paths, a method only under a define) through
        // a database in another folder; a project in src/ and include/ whose database in build/ (include
        // path ../include and a third-party folder outside the project) has a generated header beside it
        // (build output, no project code) and lists one of the two sources; a folder of headers alone; a
        // database in its project's root, compiled in build/, whose util/ header no -I names (project code)
        // and whose build/_deps/ header (build output) the database's folder does not tell apart.
        // The console's analysis runs in-process twice, as the server runs it: the platform InitCpp
        // registers starts each anew.
        [Fact]
        public void CdprojIsAnalysedIntoItsProjects()
        {
            string sample = Path.Combine(ConsoleTests.Root, "tests/Samples/CppSample"), root = Directory.CreateTempSubdirectory().FullName, outside = Directory.CreateTempSubdirectory().FullName;
            void Write(string path, string text) { Directory.CreateDirectory(Path.GetDirectoryName(root + path)); File.WriteAllText(root + path, text); }
            Write("/db/compile_commands.json", "[" + string.Join(",", new[] { "app/Drawing.cpp", "app/main.cpp", "shapes/Shape.cpp" }.Select(f =>
                "{\"directory\": \"" + sample + "/shapes\", \"file\": \"../" + f + "\", \"command\": \"c++ -std=c++17 -DWITH_PERIMETER -I ../include -o x.o -c ../" + f + "\"}")) + "]");
            File.WriteAllText(outside + "/Outside.h", "namespace ext { class Outside {}; }");
            Write("/include/Animal.h", "namespace zoo { class Animal { public: virtual int legs() const = 0; };\nclass Dog : public Animal { public: int legs() const override { return 4; } }; }");
            Write("/src/walk.cpp", "#include \"Animal.h\"\nint walk() { zoo::Dog dog; return dog.legs(); }");
            Write("/src/unused.cpp", "int unused() { return 0; }");
            Write("/build/Version.h", "struct Version { int major; };");
            Write("/build/compile_commands.json", "[{\"directory\": \"" + root + "/build\", \"file\": \"../src/walk.cpp\", \"command\": \"c++ -std=c++17 -I ../include -I" + outside + " -c ../src/walk.cpp\"}]");
            Write("/knots/util/Knot.h", "namespace rope { class Knot { public: int loops() const { return 2; } }; }");
            Write("/knots/tie.cpp", "#include \"util/Knot.h\"\nint tie() { rope::Knot knot; return knot.loops(); }");
            Write("/knots/build/_deps/lib/Dep.h", "namespace dep { class Dep {}; }");
            Write("/knots/compile_commands.json", "[{\"directory\": \"build\", \"file\": \"../tie.cpp\", \"command\": \"c++ -c ../tie.cpp\"}]");
            // C++98 has no nullptr.
            Write("/headers/Pointer.h", "namespace hdr { class Pointer { void *get() { return nullptr; } }; }");
            Write("/headers/Skipped.h", "namespace hdr { class Skipped {}; }");
            // A solution of three projects, each listing its source and header (c excluded by name); a.cpp has an unlisted stray.cpp beside it.
            string[] names = { "a", "b", "c" };
            Write("/vs/s.sln", string.Concat(names.Select(n => $"Project(\"{{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}}\") = \"{n}\", \"{n}\\{n}.vcxproj\", \"{{{n}}}\"\nEndProject\n")) +
                "Global\n\tGlobalSection(SolutionConfigurationPlatforms) = preSolution\n\t\tDebug|x64 = Debug|x64\n\t\tRelease|x64 = Release|x64\n\tEndGlobalSection\nEndGlobal\n");
            foreach (var name in names)
            {
                Write($"/vs/{name}/{name}.vcxproj", $"<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup><ClCompile Include=\"{name}.cpp\" /><ClInclude Include=\"{name}.h\" /></ItemGroup></Project>");
                Write($"/vs/{name}/{name}.h", $"namespace v{name} {{ class {name.ToUpper()} {{ public: int f(); }}; }}");
                Write($"/vs/{name}/{name}.cpp", $"#include \"{name}.h\"\nint v{name}::{name.ToUpper()}::f() {{ return 1; }}");
            }
            Write("/vs/a/stray.cpp", "class Stray {};");
            Write("/p.cdproj", "<NDepend AppName=\"p\" Platform=\"Cpp\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir><Projects><Name>db/compile_commands.json</Name>" +
                "<Name>build/compile_commands.json</Name><Name>Directory:headers</Name><Name>knots/compile_commands.json</Name><Name>vs/s.sln??Debug|x64</Name></Projects><Dirs />" +
                "<Excludes><Exclude>RegEx:.*/Skipped\\.h</Exclude><Exclude>Project:c</Exclude></Excludes><CppStandard>C++98</CppStandard></NDepend>");
            int exit = -1;
            for (int i = 0; i < 2; i++) XDataProvider.GetInstance().AnalyzeProjectFromConsole(new[] { root + "/p.cdproj" }, code => exit = code);

            Assert.Equal(0, exit);
            Assert.Contains("'nullptr'", Assert.Single(File.ReadAllLines(root + "/out/IxlaVelAnalysisLog.txt")));
            var app = AnalysisResultStore.Load(Directory.GetFiles(root + "/out", "*.cdar").Max().ToAbsoluteFilePath()).Application;
            Assert.Equal(new[] { "app.Drawing", "geo.Circle", "geo.Shape", "geo.Shape.cpp", "geo.Square", "hdr.Pointer", "main.cpp", "rope.Knot", "tie.cpp", "va.A", "vb.B", "walk.cpp", "zoo.Animal", "zoo.Dog" },
                app.Types.Select(t => t.FullName).OrderBy(n => n, StringComparer.Ordinal));
            // Drawing.cpp defines methods only; config.h declares nothing.
            Assert.Equal(14, MetricsProvider.LoadMetricsFromFolder(root + "/out/TrendMetrics").Last().MetricsValues["# Source Files"]);
            IType Type(string name) => app.Types.Single(t => t.FullName == name);
            IMethod Method(string name) => app.Methods.Single(m => m.FullName == name);
            var shape = Type("geo.Shape");
            Assert.True(shape.IsAbstract);
            Assert.Equal(6u, shape.SourceDecls.Single().Line);
            Assert.Same(shape, Type("geo.Circle").BaseClass);
            Assert.True(((NodeBase)Type("geo.Square")).IsStructure);
            Assert.Contains(Method("geo.Square.perimeter()"), Type("geo.Square").Methods);
            Assert.Equal(new[] { "app", "geo", "hdr", "rope", "va", "vb", "zoo" }, app.Packages.Select(p => p.Name).Where(n => n != "").OrderBy(n => n));
            Assert.Equal(new[] { "a", "b" }, new[] { "va.A", "vb.B" }.Select(n => Type(n).ParentProject.Name));
            // The project selector's list: the solution's projects and configurations, the first active.
            (List<string> files, List<string> configs, string active) selector = default;
            XDataProvider.GetInstance().GetSolutionConfigurations(root + "/vs/s.sln", (files, configs, active) => selector = (files, configs, active));
            Assert.Equal(names.Select(n => $"{root}/vs/{n}/{n}.vcxproj"), selector.files);
            Assert.Equal(("Debug|x64 Release|x64", "Debug|x64"), (string.Join(" ", selector.configs), selector.active));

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
            Assert.Equal("zoo.Animal", Type("zoo.Dog").BaseClass.FullName);
            Assert.Contains(Type("zoo.Dog").Methods.Single(m => m.Name == "legs()"), Method("walk.cpp.walk()").MethodsCalled);
        }
    }
}
